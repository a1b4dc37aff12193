/*
 * Turns a speech recognition result, given either as string key/value pairs or as separate
 * arguments, into typed properties. The dictionary constructor parses the numeric and boolean
 * entries and lowercases the phrase and match texts. Depending on a configuration flag, it also
 * cleans those two texts, then copies one of them into Sp_PhraseToUse. PrintAllVars writes every
 * property to the log through the global proxy for debugging.
 */
using DraroNoBMS_VaPlugin.setup;
using System;
using System.Collections.Generic;

namespace PribeTia.VaWrapper
{
    public class FvSpeechRecognitionResult
    {
        public int Sp_Num { get; set; }
        public int Sp_NumEnd { get; set; }
        public int Sp_NumInt { get; set; }
        public int Sp_NumSep { get; set; }
        public bool Sp_HasNum { get; set; }
        public double Sp_Confidence { get; set; }
        public string Sp_First { get; set; }
        public string Sp_Last { get; set; }
        public string Sp_Phrase { get; set; }
        public string Sp_Match { get; set; }
        public string Sp_Group { get; set; }
        public string Sp_Command { get; set; }
        public string Sp_PhraseToUse { get; set; }

        // Parameterless constructor
        public FvSpeechRecognitionResult() { }

        /// <summary>
        /// Each key is optional: a missing key, or a value that TryParse rejects, leaves that
        /// property at its default (0, false, 0.0 or null). For example,
        /// {"Sp_Num":"12","Sp_HasNum":"yes"} gives Sp_Num 12 and Sp_HasNum false, because
        /// bool.TryParse accepts only "true" or "false", in any letter case.
        /// </summary>
        public FvSpeechRecognitionResult(Dictionary<string, string> results, bool usePhrase = false)
        {
            // A null dictionary returns at once, so every property, Sp_PhraseToUse included, keeps
            // its default.
            if (results == null)
                return;

            if (results.TryGetValue("Sp_Num", out var num) && int.TryParse(num, out int parsedNum))
            {
                Sp_Num = parsedNum;
            }
            if (results.TryGetValue("Sp_NumEnd", out var numEnd) && int.TryParse(numEnd, out int parsedNumEnd))
            {
                Sp_NumEnd = parsedNumEnd;
            }
            if (results.TryGetValue("Sp_NumInt", out var numInt) && int.TryParse(numInt, out int parsedNumInt))
            {
                Sp_NumInt = parsedNumInt;
            }
            if (results.TryGetValue("Sp_NumSep", out var numSep) && int.TryParse(numSep, out int parsedNumSep))
            {
                Sp_NumSep = parsedNumSep;
            }
            if (results.TryGetValue("Sp_HasNum", out var hasNum) && bool.TryParse(hasNum, out bool parsedHasNum))
            {
                Sp_HasNum = parsedHasNum;
            }
            // double.TryParse without a culture argument uses the current culture, so the decimal
            // separator it expects depends on the machine's regional settings.
            if (results.TryGetValue("Sp_Confidence", out var confidence) && double.TryParse(confidence, out double parsedConfidence))
            {
                Sp_Confidence = parsedConfidence;
            }
            if (results.TryGetValue("Sp_First", out var first))
            {
                Sp_First = first;
            }
            if (results.TryGetValue("Sp_Last", out var last))
            {
                Sp_Last = last;
            }
            if (results.TryGetValue("Sp_Phrase", out var phrase))
            {
                Sp_Phrase = phrase?.ToLowerInvariant();
                // When the flag is set, the lowercased value is replaced by CleanPhrase applied to
                // the original string as it came from the dictionary.
                if (ConfigFile.IsTrue("RecognizedPrefixExclusionCb"))
                {
                    Sp_Phrase = PhraseHelper.CleanPhrase(phrase);
                }
            }
            if (results.TryGetValue("Sp_Match", out var match))
            {
                Sp_Match = match?.ToLowerInvariant();
                // Same flag and same replacement as for Sp_Phrase, here applied to the original
                // match string.
                if (ConfigFile.IsTrue("RecognizedPrefixExclusionCb"))
                {
                    Sp_Match = PhraseHelper.CleanPhrase(match);
                }
            }
            if (results.TryGetValue("Sp_Group", out var group))
            {
                Sp_Group = group;
            }
            if (results.TryGetValue("Sp_Command", out var command))
            {
                Sp_Command = command;
            }
            // usePhrase selects the recognized phrase; otherwise the matched text is used, in
            // either case after the lowercasing and optional cleaning above.
            if (usePhrase)
            {
                Sp_PhraseToUse = Sp_Phrase;
            }
            else
            {
                Sp_PhraseToUse = Sp_Match;
            }
        }

        // Constructor that takes each value as a parameter
        public FvSpeechRecognitionResult(string spPhrase, string spMatch, int spNum, int spNumEnd, int spNumInt, int spNumSep, bool spHasNum, string spFirst, string spLast, string spGroup, string spCommand, double spConfidence = 0.95)
        {
            // Values are stored exactly as given, with no lowercasing or cleaning, and this
            // constructor does not set Sp_PhraseToUse, so it stays null.
            Sp_Phrase = spPhrase;
            Sp_Match = spMatch;
            Sp_Num = spNum;
            Sp_NumEnd = spNumEnd;
            Sp_NumInt = spNumInt;
            Sp_NumSep = spNumSep;
            Sp_HasNum = spHasNum;
            Sp_First = spFirst;
            Sp_Last = spLast;
            Sp_Group = spGroup;
            Sp_Command = spCommand;
            Sp_Confidence = spConfidence;
        }

        // Debug method to print all variables
        public void PrintAllVars()
        {
            // Each label is left-aligned in a 15-character field so the values line up in the log;
            // the last line passes a Color value instead of a colour-name string.
            Globals.vaProxy.WriteToLog("Instantiated FvSpeechRecognitionResult:", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Num:",-15} {Sp_Num}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_NumEnd:",-15} {Sp_NumEnd}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_NumInt:",-15} {Sp_NumInt}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_NumSep:",-15} {Sp_NumSep}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_HasNum:",-15} {Sp_HasNum}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Confidence:",-15} {Sp_Confidence}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_First:",-15} {Sp_First}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Last:",-15} {Sp_Last}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Phrase:",-15} {Sp_Phrase}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Match:",-15} {Sp_Match}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Group:",-15} {Sp_Group}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_Command:",-15} {Sp_Command}", "blue");
            Globals.vaProxy.WriteToLog($"{"  Sp_PhraseToUse:",-15} {Sp_PhraseToUse}", System.Drawing.Color.DarkBlue);

        }
    }
}
