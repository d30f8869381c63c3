/*
 * Keeps MCM records in a local SQLite file through Dapper and exposes one lazily created shared
 * instance. The private constructor creates the file and runs the version-1 schema from an
 * embedded resource if the file is missing. It then upgrades the schema one version at a time
 * until it reaches s_LatestVersion. Every read goes through FindHelper, which maps dynamic rows
 * into MCMRecord header and delta parts; the robot frame is stored as a 128-byte blob holding 16
 * doubles. FindBestMCM scans the newest record for each name and returns the first one whose frame
 * difference is within a threshold, or else the closest one it found.
 */
using Simulator;
using Dapper;
using AlbeNex.LR.Comm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Simulator6
{
    class MCMDatabase : IDisposable
    {
        #region Singleton Properties
        /// <summary>
        /// Created on the first read of Instance. If the constructor throws, the field stays null,
        /// so the next read tries again.
        /// </summary>
        private static MCMDatabase s_instance;
        public static MCMDatabase Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new MCMDatabase();
                }
                return s_instance;
            }
        }
        #endregion
        /// <summary>
        /// The long id is formatted straight into the SQL as a number. Passing false to FindHelper
        /// makes a missing row give null instead of an exception.
        /// </summary>
        public MCMRecord FindMCM(long id)
        {
            string strSQL = string.Format("SELECT * from MCM where ID = {0}", id);
            return FindHelper(strSQL, false)
                .FirstOrDefault();
        }
        /// <summary>
        /// Several rows can share a name. Ordering by ID descending with LIMIT 1 picks the row
        /// inserted last.
        /// </summary>
        public MCMRecord FindMCM(string name)
        {
            string strSQL = "SELECT * from MCM where Name = @Name ORDER BY ID DESC LIMIT 1";
            return FindHelper(strSQL, false, new { Name = name })
                .FirstOrDefault();
        }
        /// <summary>
        /// Throws when the query returns no rows and exceptionOnEmpty is set; otherwise an empty
        /// result gives an empty list. Each column is read by exact name from the dynamic row, so a
        /// renamed column breaks the mapping here.
        /// </summary>
        private List<MCMRecord> FindHelper(string sql, bool exceptionOnEmpty = true, object param = null)
        {
            IEnumerable<dynamic> result = Connection.Query(sql, param);
            List<MCMRecord> mcms = new List<MCMRecord>();

            if (!result.Any() && exceptionOnEmpty)
            {
                throw new Exception("No record found");
            }

            foreach (dynamic r in result)
            {
                MCMRecord record = new MCMRecord();
                record.Header.Id = r.ID;
                record.Header.Name = r.Name;
                record.Header.DateStr = r.Date;
                record.Header.User = r.User;
                // Flags is stored as an integer and cast to the enum. The lowest bit is the one
                // FindAllMCMs filters on.
                record.Header.Flags = (MCMFlags)r.Flags;
                // The frame always gets 16 doubles, which is 128 bytes. The blob is copied only
                // when it is exactly that length; any other length leaves the array at zeros.
                record.Header.RobotFrame = new double[16];
                if (r.RobotFrame != null && ((byte[])r.RobotFrame).Length == 128)
                {
                    Buffer.BlockCopy((byte[])r.RobotFrame, 0, record.Header.RobotFrame, 0, 128);
                }
                record.Header.Confidence = r.Confidence;
                record.Delta.A1 = r.A1;
                record.Delta.A2 = r.A2;
                record.Delta.A3 = r.A3;
                record.Delta.D1 = r.D1;
                record.Delta.Ax = r.Ax;
                record.Delta.Ay = r.Ay;
                record.Delta.X0 = r.X0;
                record.Delta.Y0 = r.Y0;
                record.Delta.Az_AzC = r.Az_AzC;
                record.Delta.Az_AzS = r.Az_AzS;
                record.Delta.Az_2AzC = r.Az_2AzC;
                record.Delta.Az_2AzS = r.Az_2AzS;
                record.Delta.El_ElS = r.El_ElS;
                record.Delta.El_ElC = r.El_ElC;
                record.Delta.El_2AzC = r.El_2AzC;
                record.Delta.El_2AzS = r.El_2AzS;
                record.Delta.C_Minus = r.C_Minus;

                mcms.Add(record);
            }
            return mcms;
        }
        /// <summary>
        /// When requireIMU is null, records are not filtered by the flag bit. The frame is checked
        /// before any query runs. The returned tuple holds whether the threshold was met, the
        /// chosen header and its difference.
        /// </summary>
        public Tuple<bool, MCMHeader, double> FindBestMCM(double[] robotFrame, bool? requireIMU, MCMDBActivateMcmCommand.FrameMatchAlgorithm frameMatchAlgorithm, double angTh)
        {
            if (!MCMHeader.IsRobotFrameValid(robotFrame))
            {
                throw new ArgumentException("robotFrame was not a valid 4x4 transformation matrix");
            }

            // Newest first, so when several records are within angTh the newest one wins.
            var mcms = FindAllMCMs(distinct: true, imuFlag: requireIMU)
                        .OrderByDescending(m => m.Id);
            double minDiff = double.MaxValue;
            MCMHeader bestCandidate = null;
            foreach (MCMHeader mcm in mcms)
            {
                double diff;
                switch (frameMatchAlgorithm)
                {
                    case MCMDBActivateMcmCommand.FrameMatchAlgorithm.Rotation:
                        diff = mcm.RobotFrameAngularDifference(robotFrame);
                        break;
                    case MCMDBActivateMcmCommand.FrameMatchAlgorithm.ZAxisOnly:
                        diff = mcm.RobotFrameZAxisDifference(robotFrame);
                        break;
                    default:
                        // Reached only once a record is visited. With no records an unknown
                        // algorithm does not throw, and the method returns (false, null,
                        // double.MaxValue).
                        throw new Exception(string.Format("Unknown frame matching algorithm ({0})", frameMatchAlgorithm));
                }

                // Example with angTh 0.5: differences 2.0 then 0.3 return (true, second, 0.3);
                // differences 2.0 then 1.0 return (false, second, 1.0).
                if (diff <= angTh)
                {
                    return new Tuple<bool, MCMHeader, double>(true, mcm, diff);
                }
                else if (diff <= minDiff)
                {
                    minDiff = diff;
                    bestCandidate = mcm;
                }
            }
            return new Tuple<bool, MCMHeader, double>(false, bestCandidate, minDiff);

        }
        public int GetMCMCount(bool distinct = true)
        {
            // COUNT(DISTINCT Name) counts unique names; plain COUNT(Name) counts every row. Both
            // skip NULL names.
            string strSQL = string.Format("SELECT COUNT ({0}Name) FROM MCM", distinct ? "DISTINCT " : "");
            return Connection.ExecuteScalar<int>(strSQL);
        }
        public List<MCMHeader> FindAllMCMs(bool distinct = true, bool? imuFlag = null)
        {
            var whereClause = "";
            if(imuFlag != null)
            {
                // Tests the lowest bit of Flags.
                whereClause = imuFlag.Value ? " WHERE (a.Flags & 1)" : " WHERE NOT(a.Flags & 1)";
            }

            string strSQL;
            if(distinct)
            {
                // The self-join pairs each row with every row of the same name whose ID is equal
                // or higher. Only the newest row for a name has exactly one match, itself, so
                // HAVING COUNT(*) <= 1 keeps one row per name. The flag filter is applied after
                // this, so a name is dropped when its newest row fails the filter, even if an
                // older row would pass.
                strSQL = @"SELECT a.* FROM MCM AS a
                          LEFT JOIN MCM AS a2
                            ON a.Name = a2.Name AND a.ID <= a2.ID {WC}
                        GROUP BY a.ID
                        HAVING COUNT(*) <= 1 ORDER BY a.Id";
            }
            else
            {
                strSQL = "Select * from MCM {WC} ORDER BY Name, ID DESC";
            }

            // With no flag filter the placeholder becomes an empty string.
            strSQL = strSQL.Replace("{WC}", whereClause);

            return FindHelper(strSQL, false)
                        .Select(m => m.Header)
                        .ToList();
        }
        /// <summary>
        /// The database assigns the ID, and the method returns it.
        /// </summary>
        public long InsertMCM(MCMRecord mcm)
        {
            string strSQL = @"Insert INTO MCM(Name, Date, User, RobotFrame, Confidence, Flags,
                                        A1, A2, A3, D1, Ax, Ay, X0, Y0, Az_AzC, Az_AzS, Az_2AzC, Az_2AzS, El_ElS, El_ElC, El_2AzC, El_2AzS, C_Minus) 
                            VALUES (@Name, @Date, @User, @RobotFrame, @Confidence, @Flags,
                                        @A1, @A2, @A3, @D1, @Ax, @Ay, @X0, @Y0, @Az_AzC, @Az_AzS, @Az_2AzC, @Az_2AzS, @El_ElS, @El_ElC, @El_2AzC, @El_2AzS, @C_Minus)";
            byte[] frame = new byte[128];
            if (mcm.Header.RobotFrame != null)
            {
                // Copies exactly 128 bytes, so a frame shorter than 16 doubles makes BlockCopy
                // throw. A null frame is stored as a zero-filled blob.
                Buffer.BlockCopy(mcm.Header.RobotFrame, 0, frame, 0, 128);
            }
            var param = new
            {
                Name = mcm.Header.Name,
                Date = mcm.Header.DateStr,
                User = mcm.Header.User,
                RobotFrame = frame,
                Confidence = mcm.Header.Confidence,
                Flags = (int)mcm.Header.Flags,
                A1 = mcm.Delta.A1,
                A2 = mcm.Delta.A2,
                A3 = mcm.Delta.A3,
                D1 = mcm.Delta.D1,
                Ax = mcm.Delta.Ax,
                Ay = mcm.Delta.Ay,
                X0 = mcm.Delta.X0,
                Y0 = mcm.Delta.Y0,
                Az_AzC = mcm.Delta.Az_AzC,
                Az_AzS = mcm.Delta.Az_AzS,
                Az_2AzC = mcm.Delta.Az_2AzC,
                Az_2AzS = mcm.Delta.Az_2AzS,
                El_ElS = mcm.Delta.El_ElS,
                El_ElC = mcm.Delta.El_ElC,
                El_2AzC = mcm.Delta.El_2AzC,
                El_2AzS = mcm.Delta.El_2AzS,
                C_Minus = mcm.Delta.C_Minus
            };
            Connection.Execute(strSQL, param);
            // LastInsertRowId belongs to the connection, so it must be read straight after the
            // Execute on the same connection. The cast holds because the constructor always
            // creates a SQLiteConnection.
            return ((SQLiteConnection)Connection).LastInsertRowId;
        }
        public void Delete(long id)
        {
            string strSQL = string.Format("DELETE FROM MCM WHERE ID={0}", id);
            Connection.Execute(strSQL);
        }
        /// <summary>
        /// Removes every row with this name, not just the newest.
        /// </summary>
        public void Delete(string name)
        {
            string strSQL = "DELETE FROM MCM WHERE Name=@Name";
            Connection.Execute(strSQL, new { Name = name });
        }
        public void DeleteAll()
        {
            string strSQL = "DELETE FROM MCM";
            Connection.Execute(strSQL);
        }
        private IDbConnection Connection { get; set; }
        private MCMDatabase()
        {
            try
            {
                bool isNewDB = false;
                var fileName = FileName;
                // The file is created explicitly so that isNewDB can decide whether the base
                // schema still needs to run.
                if (!File.Exists(FileName))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    SQLiteConnection.CreateFile(fileName);

                    isNewDB = true;
                }
                Connection = new SQLiteConnection(@"Data Source=" + fileName + ";Version=3");
                Connection.Open();
                if (isNewDB)
                {
                    Connection.Execute(GetSchema());
                }
                // Runs for both new and existing files, so a new file is brought from version 1 up
                // to the latest version.
                PerformUpgrade();
            }
            catch (Exception e)
            {
                // Releases a half-opened connection before rethrowing, so a failed construction
                // keeps no file handle open.
                if (Connection != null)
                {
                    Connection.Dispose();
                }
                Connection = null;
                throw e;
            }
        }
        public void PerformUpgrade()
        {
            // A result of 0 means the META table holds no version row.
            int dbVersion = GetVersion();
            if (dbVersion == 0)
            {
                throw new Exception("Unknown MCM Database version");
            }
            while (dbVersion < s_LatestVersion)
            {
                // For example, version 1 with a latest version of 2 runs the MCMDB_1_to_2 resource
                // once. This loop only counts locally; the stored version changes only through
                // what the scripts themselves execute.
                string schema = GetUpdateSchema(dbVersion, dbVersion + 1);
                Connection.Execute(schema);
                dbVersion += 1;
            }
        }

        /// <summary>
        /// Raising this value needs a matching MCMDB_n_to_n+1 resource for each new step.
        /// </summary>
        private static readonly int s_LatestVersion = 2;

        public int GetVersion()
        {
            string strSQL = "SELECT value from META where name='version'";
            var result = Connection.Query(strSQL);
            if (!result.Any())
            {
                return 0;
            }

            foreach (dynamic r in result)
            {
                // Returns the first row's value. int.Parse throws if the stored text is not an
                // integer.
                return (int.Parse(r.Value));
            }
            return 0;
        }

        private static string FileName
        {
            get
            {
                string baseFolder = SystemSettingsHandler.InternalSettingsFolder;
                return Path.Combine(baseFolder, "MCMDB.db");
            }
        }
        /// <summary>
        /// If no resource has the built name, GetManifestResourceStream returns null and the
        /// StreamReader constructor throws.
        /// </summary>
        public static string GetSchema(int ver = 1)
        {
            string resourceName = string.Format("Simulator6.Resources.MCMDB_{0}.sqlite.sql", ver);
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public static string GetUpdateSchema(int verFrom, int verTo)
        {
            string resourceName = string.Format("Simulator6.Resources.MCMDB_{0}_to_{1}.sqlite.sql", verFrom, verTo);
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first one.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the disposing path releases the connection. There is no finalizer here, so a false
        /// argument does nothing but set the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if(Connection != null)
                    {
                        Connection.Close();
                        Connection.Dispose();
                        Connection = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
