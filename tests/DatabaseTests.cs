using System;
using System.IO;
using Xunit;
using Zalnodor.Music.Database;
using Zalnodor.Music.File;
using Zalnodor.Music.Types;

namespace Zalnodor.Tests
{
    public class DatabaseTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "zalnodor-dbtest-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(_dir);
            DatabaseObjectBuilder.Setup(new DBInitParameter("3.0", null));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void NewLibraryKeepsADeviceAcrossReopen()
        {
            string path = Path.Combine(_dir, "library.db");
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            db.CreateDatabase(path);
            db.OpenDatabase(path);
            MasterDBObject3 master = (MasterDBObject3)db;
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice("プレーヤー", new ManagedFilePath("[USB]/"), 2048, null, FileMask.Any);
            dev.TargetPlayer = "07";
            master.AddDevice(dev);
            db.CloseDatabase();

            db.OpenDatabase(path);
            ITargetDictionary devices = master.ReadDevices();
            db.Dispose();

            ITargetDevice read = Assert.Single(devices.Values);
            Assert.Equal(dev.TargetID, read.TargetID);
            Assert.Equal("プレーヤー", read.TargetName);
            Assert.Equal("07", read.TargetPlayer);
            Assert.Equal(2048u, read.TargetSize);
            Assert.Equal("[USB]/", read.TargetFolder.ManagedPath);
        }

        [Fact]
        public void OpeningAMissingFileReportsDatabaseNotFound()
        {
            IMasterDatabase2 db = DatabaseObjectBuilder.CreateMasterDBObject2();
            MusicDatabaseException ex = Assert.Throws<MusicDatabaseException>(
                () => db.OpenDatabase(Path.Combine(_dir, "missing.db")));
            Assert.Equal(MusicDatabaseException.ErrorType.DatabaseNotFound, ex.errorType);
        }

        [Fact]
        public void MissingDeviceDatabaseIsCreatedOnlyWhenAsked()
        {
            ITargetDevice dev = StandardTargetDevice.CreateUSBDevice("dev", new ManagedFilePath(_dir), 0, null, FileMask.Any);
            Directory.CreateDirectory(ManagedPathContext.Create().GetRealPath(dev.SystemFolder));

            Assert.Throws<MusicDatabaseException>(() => DatabaseObjectBuilder.OpenUSBDatabase(dev, false));
            using (IUSBDatabase2 usb = DatabaseObjectBuilder.OpenUSBDatabase(dev, true))
            {
                usb.BeginTrans().Commit();
            }
            Assert.True(File.Exists(ManagedPathContext.Create().GetRealPath(dev.DatabaseFile)));
        }
    }
}
