/*
 * Tests Logger in the test's own AppDomain, where both tests share the one app.log. One test
 * writes one entry per level and checks the line formats. The other fills app.log to exactly the
 * size limit and checks that archiving happens only on the entry after the limit is passed. GUIDs
 * and archive snapshots keep the assertions independent of earlier content.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PdfImageConverter.Tests
{
    /// <summary>
    /// 本 AppDomain 的 Logger（同一个类中的测试依次运行）
    /// </summary>
    public class LoggerTests
    {
        /// <summary>
        /// 5 × 1024 × 1024 = 5,242,880 bytes.
        /// </summary>
        private const int MaxFileSize = 5 * 1024 * 1024;
        
        [Fact]
        public void EntriesAreAppendedWithTheirLevel()
        {
            string id = Guid.NewGuid().ToString("N");
            Exception thrown;
            // Throwing and catching gives the exception a real StackTrace to compare against.
            try
            {
                throw new InvalidOperationException("故障" + id);
            }
            catch (Exception ex)
            {
                thrown = ex;
            }
            
            Logger.Info("信息" + id);
            Logger.Warning("警告" + id);
            Logger.Error("错误" + id, thrown);
            Logger.Error("无异常" + id);
            Logger.Debug("调试" + id);
            
            Assert.Equal(Logger.GetLogDirectory(), Path.GetDirectoryName(Logger.GetLogPath()));
            string log = File.ReadAllText(Logger.GetLogPath());
            Assert.Contains($"[INFO] 信息{id}{Environment.NewLine}", log);
            Assert.Contains($"[WARN] 警告{id}{Environment.NewLine}", log);
            // The message, exception and stack trace are joined with \n, and only the entry's end
            // uses Environment.NewLine.
            Assert.Contains($"[ERROR] 错误{id}\nException: 故障{id}\nStackTrace: {thrown.StackTrace}{Environment.NewLine}", log);
            // 无异常的错误日志是最后一条：不带异常信息，Debug 也没有写入
            Assert.EndsWith($"[ERROR] 无异常{id}{Environment.NewLine}", log);
        }
        
        [Fact]
        public void LogOverFiveMegabytesIsArchivedOnTheNextEntry()
        {
            // Archives from earlier runs are snapshotted so that Except leaves only the ones
            // created here.
            string[] before = Directory.GetFiles(Logger.GetLogDirectory(), "app_*.log");
            // 'x' is one byte in UTF-8, so the file is exactly MaxFileSize bytes long.
            File.WriteAllText(Logger.GetLogPath(), new string('x', MaxFileSize));
            
            // 正好 5MB 时不归档，这条日志仍写入 app.log
            Logger.Info("达到上限");
            Assert.Empty(Directory.GetFiles(Logger.GetLogDirectory(), "app_*.log").Except(before));
            long fullSize = new FileInfo(Logger.GetLogPath()).Length;
            Assert.True(fullSize > MaxFileSize);
            
            Logger.Info("超过上限");
            // The whole oversized file becomes the archive (its length equals fullSize), and the
            // new entry starts a fresh app.log.
            string archive = Assert.Single(Directory.GetFiles(Logger.GetLogDirectory(), "app_*.log").Except(before));
            // The name has eight digits, an underscore, six digits, and an optional three-digit
            // part.
            Assert.Matches(@"app_\d{8}_\d{6}(_\d{3})?\.log$", archive);
            Assert.Equal(fullSize, new FileInfo(archive).Length);
            string entry = Assert.Single(File.ReadAllLines(Logger.GetLogPath()));
            Assert.EndsWith("[INFO] 超过上限", entry);
        }
    }
}
