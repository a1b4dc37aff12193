/*
 * Checks that campaign save blocks built in memory by the CampaignData helpers read back with the
 * same field values: units, objectives and their deltas, teams, events, primary objectives and
 * persistent objects. Each test builds the bytes for one format version, passes them with that
 * version number to the matching reader's constructor, and compares the parsed fields. The last
 * test cuts blocks short, reads them under a different version, or gives an entity the wrong type,
 * and expects an exception each time.
 */
using System;
using System.IO;
using System.Linq;
using BMSUtils;
using Xunit;
using static BMSUtils.F4Structs;
using static PribeTia.Tests.CampaignData;

namespace PribeTia.Tests
{
    public class CampaignEntityTests
    {
        /// <summary>
        /// Built once and passed to every UniFile constructor below, so all unit tests parse
        /// against the same class table.
        /// </summary>
        private static readonly Falcon4EntityClassType[] Classes = UnitClassTable();

        // 65: before old mission, 69: squadron stores of 220, before z, 72: uint waypoint flags, 73: widened weapon ids
        [Theory]
        [InlineData(65)]
        [InlineData(69)]
        [InlineData(72)]
        [InlineData(73)]
        public void Units_OfEveryKind_AreReadWithTheirFields(int version)
        {
            byte[] uni = Uni(
                Flight(version, new CampEntity { Type = FlightType, Id = 11, CampId = 1, Owner = 2, X = 100, Y = 200, Roster = 5, Flags = 0x20, NameId = 3, Mission = 6, Squadron = 12, CallsignId = 4, CallsignNum = 2, PlaneStats = new byte[] { 1, 1, 3, 0 }, Waypoints = new uint[] { 0x100, 0x500, 0x2 } }),
                Squadron(version, new CampEntity { Type = SquadronType, Id = 12, CampId = 2, Flags = 0x21 }),
                BitConverter.GetBytes((short)0),
                Package(version, new CampEntity { Type = PackageType, Id = 13, CampId = 3, NameId = 31, Elements = new uint[] { 11, 21 } }),
                Package(version, new CampEntity { Type = PackageType, Id = 17, CampId = 7, Flags = 0x100000, Elements = new uint[] { 22 } }),
                Battalion(version, new CampEntity { Type = BattalionType, Id = 14, CampId = 4, Owner = 6, Roster = 0x55, Division = 9 }),
                Brigade(version, new CampEntity { Type = BrigadeType, Id = 15, CampId = 5, Owner = 6, NameId = 12, Division = 9, Elements = new uint[] { 14 } }),
                TaskForce(version, new CampEntity { Type = TaskForceType, Id = 16, CampId = 6, NameId = 8, Roster = 0x0F }));

            UniFile file = new UniFile(uni, version, Classes);

            // The campIds follow block order, not CampId order. Package 7 comes straight after
            // package 3 because both packages sit together in the block.
            Assert.Equal(new short[] { 1, 2, 3, 7, 4, 5, 6 }, file.units.Select(u => u.campId));
            Flight flight = Assert.Single(file.flights);
            // Creator is never set on the CampEntity, so matching it here shows the builder fills
            // in the id's creator.
            Assert.Equal(new object[] { 11u, Creator, (ushort)FlightType, (byte)2, (short)100, (short)200, 5, 0x20, (short)3 },
                new object[] { flight.id.num_, flight.id.creator_, flight.entityType, flight.owner, flight.x, flight.y, flight.roster, flight.unit_flags, flight.name_id });
            Assert.Equal(new object[] { (byte)6, 12u, (byte)4, (byte)2 }, new object[] { flight.mission, flight.squadron.num_, flight.callsign_id, flight.callsign_num });
            Assert.Equal(new byte[] { 1, 1, 3, 0 }, flight.plane_stats);
            Assert.Equal(3, flight.numWaypoints);
            // Each version expects the same flags, so 0x500, which needs more than one byte, has
            // to read back unchanged under the layouts before and after the version-72 change.
            Assert.Equal(new uint[] { 0x100, 0x500, 0x2 }, flight.waypoints.Select(w => w.Flags));
            Assert.Equal(0x21, Assert.Single(file.squadrons).unit_flags);
            Assert.Equal(new[] { 11u, 21u }, file.packages[0].element.Select(e => e.num_));
            Assert.Equal(31, file.packages[0].name_id);
            // The second package's large Flags value must not disturb how its single element is
            // read.
            Assert.Equal(22u, Assert.Single(file.packages[1].element).num_);
            Battalion battalion = Assert.Single(file.battalions);
            Assert.Equal(new object[] { 14u, (byte)6, 0x55, (short)9 }, new object[] { battalion.id.num_, battalion.owner, battalion.roster, battalion.division });
            Brigade brigade = Assert.Single(file.brigades);
            Assert.Equal(new object[] { (short)12, (short)9, 14u }, new object[] { brigade.name_id, brigade.division, Assert.Single(brigade.element).num_ });
            TaskForce taskForce = Assert.Single(file.taskForces);
            Assert.Equal(new object[] { (ushort)TaskForceType, (short)8, 0x0F }, new object[] { taskForce.entityType, taskForce.name_id, taskForce.roster });
        }

        [Fact]
        public void ObjectivesAndTheirDeltas_AreReadWithNamesPositionsAndStatus()
        {
            byte[] obj = Obj(
                Objective(73, new CampEntity { Type = AirbaseType, Id = 1000, CampId = 40, Owner = 1, X = 10, Y = 20, NameId = 55, Status = new byte[] { 0x01, 0x02 } }),
                Objective(73, new CampEntity { Type = AirbaseType, Id = 1001, CampId = 41, Owner = 2, X = 11, Y = 21, NameId = 56, Status = new byte[] { 0x00 } }));
            byte[] buffer = new byte[3].Concat(obj).Concat(new byte[1]).ToArray();
            int offset = 3;

            Objective[] objectives = new ObjFile(buffer, 73, ref offset).objectives;

            Assert.Equal(3 + obj.Length, offset);
            Assert.Equal(new short[] { 55, 56 }, objectives.Select(o => o.nameId));
            Assert.Equal(new short[] { 40, 41 }, objectives.Select(o => o.campId));
            Objective first = objectives[0];
            Assert.Equal(new object[] { (ushort)AirbaseType, (byte)1, (short)10, (short)20, (byte)2 }, new object[] { first.entityType, first.owner, first.x, first.y, first.numStatuses });
            Assert.Equal(new byte[] { 0x01, 0x02 }, first.fstatus);
            // The sim x comes from the grid Y and the sim y from the grid X, each plus a half and
            // scaled by 3279.98. For example, Y = 20 gives 20.5 × 3279.98 = 67239.59.
            Assert.Equal(20.5 * 3279.98, first.simPostion.x, 6);
            Assert.Equal(10.5 * 3279.98, first.simPostion.y, 6);
            // z is 250 for this airbase objective, although no height was given to the builder.
            Assert.Equal(250, first.simPostion.z);

            ObjectiveDeltas delta = new ObdFile(Obd(ObjectiveDelta(73, 1001, 5, new byte[] { 0x03, 0x0C })), 73).deltas[0];
            // Supply, fuel, losses and lastRepair are never passed in, so these values come from
            // the delta builder itself.
            Assert.Equal(new object[] { 1001u, (byte)5, (byte)10, (byte)20, (byte)3, 888u, (byte)2 }, new object[] { delta.id.num_, delta.owner, delta.supply, delta.fuel, delta.losses, delta.lastRepair, delta.numFstatus });
            Assert.Equal(new byte[] { 0x03, 0x0C }, delta.fStatus);

            // before version 64 a delta kept one status byte, whatever its count
            ObjectiveDeltas[] old = new ObdFile(Obd(ObjectiveDelta(63, 1000, 1, new byte[] { 9, 9, 9 }), ObjectiveDelta(63, 1001, 2, new byte[] { 4 })), 63).deltas;
            // The first delta declares three status bytes, but only the first is read. The array
            // still has three entries, and the other two stay zero.
            Assert.Equal(new byte[] { 9, 0, 0 }, old[0].fStatus);
            // The second delta reads correctly straight after a one-byte status, which confirms
            // the one-byte layout. Its count is 1.
            Assert.Equal(new object[] { 1001u, (byte)2, (byte)1 }, new object[] { old[1].id.num_, old[1].owner, old[1].numFstatus });
        }

        [Fact]
        public void TeamsEventsPrimaryAndPersistentObjects_AreRead()
        {
            byte[] tea = Tea(Team(73, 1, "USA"), Team(73, 6, "DPRK"));
            Team[] teams = new TeaFile(tea.Concat(new byte[1]).ToArray(), 73).teams;
            Assert.Equal(new byte[] { 1, 6 }, teams.Select(t => t.who));
            Assert.Equal(new[] { "USA", "DPRK" }, teams.Select(t => t.name));
            Assert.Equal("ROK", new TeaFile(Tea(Team(62, 2, "ROK")), 62).teams[0].name); // before 63 the air tasking manager has no average CA strength

            CampEvent[] events = new EvtFile(Evt(new CampEvent { id = 3, flags = 1 }, new CampEvent { id = 9 }), 73).campEvents;
            Assert.Equal(new short[] { 3, 9 }, events.Select(e => e.id));
            Assert.Equal(new short[] { 1, 0 }, events.Select(e => e.flags));

            short[] priority = { 0, 10, 0, 0, 0, 0, 20, 0 };
            PolFile pol = new PolFile(Pol(0x42, new PrimaryObjective { id = new VU_ID { num_ = 1000, creator_ = Creator }, priority = priority }, new PrimaryObjective { id = new VU_ID { num_ = 1001 }, priority = new short[8] }), 73);
            Assert.Equal(0x42, pol.teammask);
            Assert.Equal(new[] { 1000u, 1001u }, pol.primaryObjectives.Select(p => p.id.num_));
            Assert.Equal(priority, pol.primaryObjectives[0].priority);

            PersistantObject crater = new PersistantObject { x = 1.5f, y = 2.5f, unionData = new VU_ID { num_ = 30, creator_ = 31 }, index = 4, visType = 700, flags = 2 };
            PersistantObject read = Assert.Single(new PstFile(Pst(crater), 73).persistantObjects);
            Assert.Equal(new object[] { 1.5f, 2.5f, 30u, 31u, (byte)4, (short)700, (short)2 }, new object[] { read.x, read.y, read.unionData.num_, read.unionData.creator_, read.index, read.visType, read.flags });
            // Under version 68 the reader leaves persistantObjects null, not empty, even though
            // the block holds a crater.
            Assert.Null(new PstFile(Pst(crater), 68).persistantObjects); // saves before 69 have none
        }

        [Fact]
        public void ShortOrCorruptBlocks_Throw()
        {
            byte[] uni = Uni(Flight(73, new CampEntity { Type = FlightType, Id = 11, Waypoints = new uint[] { 1 } }));
            // Dropping the last 12 bytes cuts into the flight's end, which must raise
            // InvalidDataException rather than return partial units.
            Assert.Throws<InvalidDataException>(() => new UniFile(uni.Take(uni.Length - 12).ToArray(), 73, Classes));
            Assert.Throws<InvalidDataException>(() => new UniFile(uni, 72, Classes)); // another version's layout: the readers try the next one
            // A task force built with an airbase type must be rejected, so the reader checks an
            // entity's type against its kind.
            Assert.Throws<InvalidDataException>(() => new UniFile(Uni(TaskForce(73, new CampEntity { Type = AirbaseType })), 73, Classes));

            byte[] obj = Obj(Objective(73, new CampEntity { Type = AirbaseType, Id = 1000 }));
            Assert.Throws<InvalidDataException>(() =>
            {
                int offset = 0;
                // Five bytes short of a full objective block.
                new ObjFile(obj.Take(obj.Length - 5).ToArray(), 73, ref offset);
            });

            byte[] tea = Tea(Team(73, 1, "USA"));
            // ThrowsAny is used, so the exception type for a team block cut by 100 bytes is not
            // pinned down, unlike the surplus-bytes case on the next line.
            Assert.ThrowsAny<Exception>(() => new TeaFile(tea.Take(tea.Length - 100).ToArray(), 73));
            Assert.Throws<InvalidDataException>(() => new TeaFile(tea.Concat(new byte[5]).ToArray(), 73));
            // Three bytes are too few for even one event record.
            Assert.ThrowsAny<Exception>(() => new EvtFile(Evt(new CampEvent { id = 1 }).Take(3).ToArray(), 73));
        }
    }
}
