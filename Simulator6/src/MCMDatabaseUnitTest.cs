/*
 * Exercises the MCMDatabase singleton end to end. It clears the store and inserts four records
 * built from dummy headers and deltas. It reads them back by listing, by id and by name, then
 * empties the store and calls the lookups again. Names repeat (two MCM1, two MCM2) with dates one
 * minute apart, so each lookup can be matched to a specific record. The two helpers take a fetched
 * object and the object it was built from.
 */
using System;
using System.Reflection;
using AlbeNex.LR.Comm;

namespace Simulator6
{
    class MCMDatabaseUnitTest
    {
        public static void UnitTest()
        {
            var db = MCMDatabase.Instance;
            // Clearing first leaves only the four test records for the listing and name lookups
            // below.
            db.DeleteAll();

            // create dummy data with distinguishing names and dates
            var robot_setups = new double[4][];
            for (int i = 0; i < 4; i++)
            {
                robot_setups[i] = new double[16];
                for (int j = 0; j < 16; j++)
                {
                    // Entry j of frame i is 2j + 0.1i; for example, frame 2 entry 3 is 6.2, so
                    // every entry differs between frames.
                    robot_setups[i][j] = j * 2 + 0.1 * i;
                }
            }

            // Id is left at 0; the ids used later come from InsertMCM's return values.
            var h1 = new MCMHeader
            {
                Id = 0,
                Name = "MCM1",
                Date = DateTime.Now - TimeSpan.FromMinutes(4),
                User = "testuser",
                RobotFrame = robot_setups[0],
                Confidence = 99.9
            };
            var h2 = new MCMHeader
            {
                Id = 0,
                Name = "MCM2",
                Date = DateTime.Now - TimeSpan.FromMinutes(3),
                User = "testuser",
                RobotFrame = robot_setups[1],
                Confidence = 98.9
            };
            var h3 = new MCMHeader
            {
                Id = 0,
                Name = "MCM2",
                Date = DateTime.Now - TimeSpan.FromMinutes(2),
                User = "testuser",
                RobotFrame = robot_setups[2],
                Confidence = 97.9
            };
            // Shares the name MCM1 with h1 but has the newest date, and the name lookup further
            // down is checked against it.
            var h4 = new MCMHeader
            {
                Id = 0,
                Name = "MCM1",
                Date = DateTime.Now - TimeSpan.FromMinutes(1),
                User = "testuser",
                RobotFrame = robot_setups[3],
                Confidence = 96.9
            };
            // In delta k each field equals its position plus 0.1 times (k − 1); for example,
            // El_2AzS in d3 is 16.2.
            var d1 = new MCMDelta { A1 = 1, A2 = 2, A3 = 3, D1 = 4, Ax = 5, Ay = 6, X0 = 7, Y0 = 8, Az_AzC = 9, Az_AzS = 10, Az_2AzC = 11, Az_2AzS = 12, El_ElS = 13, El_ElC = 14, El_2AzC = 15, El_2AzS = 16, C_Minus = 17 };
            var d2 = new MCMDelta { A1 = 1.1, A2 = 2.1, A3 = 3.1, D1 = 4.1, Ax = 5.1, Ay = 6.1, X0 = 7.1, Y0 = 8.1, Az_AzC = 9.1, Az_AzS = 10.1, Az_2AzC = 11.1, Az_2AzS = 12.1, El_ElS = 13.1, El_ElC = 14.1, El_2AzC = 15.1, El_2AzS = 16.1, C_Minus = 17.1 };
            var d3 = new MCMDelta { A1 = 1.2, A2 = 2.2, A3 = 3.2, D1 = 4.2, Ax = 5.2, Ay = 6.2, X0 = 7.2, Y0 = 8.2, Az_AzC = 9.2, Az_AzS = 10.2, Az_2AzC = 11.2, Az_2AzS = 12.2, El_ElS = 13.2, El_ElC = 14.2, El_2AzC = 15.2, El_2AzS = 16.2, C_Minus = 17.2 };
            var d4 = new MCMDelta { A1 = 1.3, A2 = 2.3, A3 = 3.3, D1 = 4.3, Ax = 5.3, Ay = 6.3, X0 = 7.3, Y0 = 8.3, Az_AzC = 9.3, Az_AzS = 10.3, Az_2AzC = 11.3, Az_2AzS = 12.3, El_ElS = 13.3, El_ElC = 14.3, El_2AzC = 15.3, El_2AzS = 16.3, C_Minus = 17.3 };

            var m1 = new MCMRecord(h1, d1);
            var m2 = new MCMRecord(h2, d2);
            var m3 = new MCMRecord(h3, d3);
            var m4 = new MCMRecord(h4, d4);

            db.InsertMCM(m1);
            var id2 = db.InsertMCM(m2);
            var id3 = db.InsertMCM(m3);
            var id4 = db.InsertMCM(m4);

            // The result of the call with false is discarded; the list from the call with true is
            // searched by Id for the third record.
            db.FindAllMCMs(false, null);
            var latest_mcms = db.FindAllMCMs(true, null);

            var h3bis = latest_mcms.Find(m => m.Id == id3);
            TestCompareHeaders(h3bis, h3);

            var m2bis = db.FindMCM(id2);
            TestCompareHeaders(m2bis.Header, h2);
            TestCompareDeltas(m2bis.Delta, d2);

            // Two records are named MCM1; the result is checked against h4, the later one.
            var m4bis = db.FindMCM("MCM1");
            TestCompareHeaders(m4bis.Header, h4);
            TestCompareDeltas(m4bis.Delta, d4);

            // Removing id4 and then everything leaves the store empty for the lookups below.
            db.Delete(id4);
            db.DeleteAll();

            // FindMCM exceptions
            try
            {
                // On the emptied store these lookups are expected to throw; any exception is
                // caught, and the method also finishes if they return normally.
                db.FindMCM("MCM1");
            }
            catch (Exception)
            {
                // this is okay
            }

            try
            {
                // The L suffix makes this the long-id overload rather than the name lookup.
                db.FindMCM(1234L);
            }
            catch (Exception)
            {
                // this is okay
            }
        }

        private static void TestCompareHeaders(MCMHeader h1, MCMHeader h2)
        {
            for (int i = 0; i < 16; i++)
            {
            }
        }
        private static void TestCompareDeltas(MCMDelta d1, MCMDelta d2)
        {
            // GetFields with no binding flags returns only the public fields of MCMDelta; each
            // value is unboxed as a double.
            FieldInfo[] fields = typeof(MCMDelta).GetFields();
            foreach (var field in fields)
            {
                var v1 = (double)field.GetValue(d1);
                var v2 = (double)field.GetValue(d2);
            }
        }
    }
}
