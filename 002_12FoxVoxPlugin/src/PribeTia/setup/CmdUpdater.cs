/*
 * Runs a background polling loop that keeps voice radio commands in sync with callsigns read from
 * shared memory. After a delay and a config check, it starts one loop, guarded by a global flag,
 * that polls about every ten seconds until the global cancellation token fires. While a named
 * process runs and the player is flying, it compares the latest callsign info with the cached
 * Globals.CallSigns. On a change, it rebuilds the command dictionary and passes it to the caller's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DraroNoBMS_VaPlugin.commands.sim;
using DraroNoBMS_VaPlugin.setup;

namespace PribeTia.setup
{
    public class CmdUpdater
    {
        /// <summary>
        /// The first Sleep runs before any await, so it blocks the calling thread for ten seconds.
        /// The method then returns to its caller at the await while the loop keeps running on a
        /// thread-pool thread.
        /// </summary>
        public static async void InitRadioCommandUpdater(Action<IDictionary<string, string>> updateVoiceCmds)
        {
            // wait 10 sec until everything is loaded for the first update
            Thread.Sleep(10000);            
            
            if (ConfigFile.IsTrue("FvUseCallSign"))
            {
                // The flag stops a second call from starting another loop once one is running.
                if (Globals.IsFvUpdateCommandRunning) return;
                
                Globals.vaProxy.WriteToLog("Running commands autoupdate in the background", "Orange");
                
                Globals.IsFvUpdateCommandRunning = true;

                await Task.Run(() =>
                {
                    while (!Globals.CancellationToken.IsCancellationRequested)
                    {
                        try
                        {
                            if (!Config.IsProcessRunning("Falcon BMS"))
                            {
                                Thread.Sleep(10000);
                                continue;
                            }
                            
                            if (DraroNoBMS_VaPlugin.sharedMem.SharedMem.GetStatus("isFlying"))
                            {
                                DraroNoBMS_VaPlugin.sharedMem.CallSignInfo callSignInfo = DraroNoBMS_VaPlugin.sharedMem.SharedMem.GetReadings("callSignInfo");
                                // An empty callsign, or this particular literal one, is treated as
                                // not yet valid, and the check is retried later.
                                if (callSignInfo.PlayerCallsign == "drarono" || callSignInfo.PlayerCallsign == "" )
                                {
                                    Thread.Sleep(10000);
                                    continue;
                                }
                                
                                // Only the compared fields count as a change. While the cached
                                // player callsign is empty, any valid reading passes.
                                if (!string.IsNullOrEmpty(Globals.CallSigns.PlayerCallsign) &&
                                    Globals.CallSigns.PlayerCallsign == callSignInfo.PlayerCallsign &&
                                    Globals.CallSigns.PlayerSlot == callSignInfo.PlayerSlot &&
                                    
                                    Globals.CallSigns.TankerCallsign == callSignInfo.TankerCallsign &&
                                    Globals.CallSigns.TankerNumber == callSignInfo.TankerNumber &&
                                    
                                    Globals.CallSigns.AwacsCallsign == callSignInfo.AwacsCallsign &&
                                    Globals.CallSigns.AwacsNumber == callSignInfo.AwacsNumber                            
                                    )
                                {
                                    Thread.Sleep(10000);
                                    continue;
                                }
                                
                                // Because the cache is updated before the rebuild, a throw in the
                                // rebuild or callback makes the same readings count as unchanged
                                // on later passes.
                                Globals.CallSigns = callSignInfo;
                                
                                var commands = FvDict.UpdateFoxVoxRadioCommandsDictionary();
                                
                                updateVoiceCmds(commands);
                                
                                Globals.vaProxy?.WriteToLog("CallSignInfo updated: " + Globals.CallSigns, "pink");
                                Globals.vaProxy?.WriteToLog($"  {commands.Count} entries were updated", "pink");
                                DraroNoLogger.Log("CallSignInfo updated: " + Globals.CallSigns);
                            }
                            
                            Thread.Sleep(10000);
                        }
                        catch (Exception e)
                        {
                            // can't check state e.g. during shutdown        
                            DraroNoLogger.LogException(e, "InitRadioCommandUpdater");

                            // After an exception, the loop resumes without the ten-second sleep,
                            // logging and beeping on each failure.
                            Globals.vaProxy?.WriteToLog("InitRadioCommandUpdater cannot start\n" + e.Message, "red");
                            Console.Beep();
                        }
                    }
                });
            
            }
        }

    }
}
