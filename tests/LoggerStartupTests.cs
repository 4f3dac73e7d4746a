/*
 * Runs Logger's first use inside a new AppDomain whose ApplicationBase is a private temp folder,
 * so startup work happens against a folder each test prepares in advance. One test seeds twelve
 * dated archives to check pruning. The other blocks the logs directory with a file to check the
 * temp-folder fallback. Dispose removes the folder after each test.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PdfImageConverter.Tests
{
    /// <summary>
    /// 在新 AppDomain 中首次使用 Logger，程序目录是一个临时文件夹
    /// </summary>
    public class LoggerStartupTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own GUID-named folder.
        /// </summary>
        private readonly string _baseDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        
        public void Dispose()
        {
            Directory.Delete(_baseDirectory, true);
        }
        
        [Fact]
        public void FirstUseKeepsTheNineNewestArchives()
        {
            string logDirectory = Directory.CreateDirectory(Path.Combine(_baseDirectory, "logs")).FullName;
            // Archives app_00 to app_11 get creation times from 12 hours ago up to 1 hour ago, so
            // a lower index means an older file.
            for (int i = 0; i < 12; i++)
            {
                string archive = Path.Combine(logDirectory, $"app_{i:D2}.log");
                File.WriteAllText(archive, "");
                DateTime time = DateTime.Now.AddHours(i - 12);
                File.SetCreationTime(archive, time);
                // Mono 在 Linux 上以修改时间与状态更改时间中较早者作为创建时间
                File.SetLastWriteTime(archive, time);
            }
            
            Assert.Equal(Path.Combine(logDirectory, "app.log"), InfoInFreshDomain("启动"));
            
            var kept = Directory.GetFiles(logDirectory, "app_*.log").Select(Path.GetFileName).OrderBy(name => name);
            // Range(3, 9) gives app_03 to app_11: the three oldest (00–02) are gone and the nine
            // newest remain. The two-digit padding makes name order match age order.
            Assert.Equal(Enumerable.Range(3, 9).Select(i => $"app_{i:D2}.log"), kept);
        }
        
        [Fact]
        public void EntriesGoToTheTempFolderWhereLogsCannotBeMade()
        {
            // A plain file named logs stops a directory being created at that path, which forces
            // the fallback.
            File.WriteAllText(Path.Combine(_baseDirectory, "logs"), "");
            // The shared temp log may hold earlier runs' entries, so a unique id identifies this
            // run's line.
            string id = Guid.NewGuid().ToString("N");
            
            string logPath = InfoInFreshDomain("备份" + id);
            
            Assert.Equal(Path.Combine(Path.GetTempPath(), "PdfImageConverter", "logs", "app.log"), logPath);
            Assert.Contains($"[INFO] 备份{id}", File.ReadAllText(logPath));
        }
        
        private string InfoInFreshDomain(string message)
        {
            // Both assemblies must sit in ApplicationBase for the new domain to resolve them.
            // File.Copy here does not overwrite, so this runs once per test folder.
            foreach (var assembly in new[] { typeof(Logger).Assembly, typeof(FreshLogger).Assembly })
            {
                File.Copy(assembly.Location, Path.Combine(_baseDirectory, Path.GetFileName(assembly.Location)));
            }
            AppDomain domain = AppDomain.CreateDomain("FreshLogger", null, new AppDomainSetup { ApplicationBase = _baseDirectory });
            try
            {
                // FreshLogger derives from MarshalByRefObject, so this is a proxy and Info runs
                // inside the new domain.
                var logger = (FreshLogger)domain.CreateInstanceAndUnwrap(typeof(FreshLogger).Assembly.FullName, typeof(FreshLogger).FullName);
                return logger.Info(message);
            }
            finally
            {
                // Unloading in finally releases the domain even when Info throws.
                AppDomain.Unload(domain);
            }
        }
    }
    
    /// <summary>
    /// 在新 AppDomain 中写一条信息日志，返回日志文件路径
    /// </summary>
    public class FreshLogger : MarshalByRefObject
    {
        public string Info(string message)
        {
            Logger.Info(message);
            // The path is read after writing, so it reflects wherever the entry actually went.
            return Logger.GetLogPath();
        }
    }
}
