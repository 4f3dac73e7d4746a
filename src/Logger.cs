/*
 * Static logger that appends timestamped lines to app.log in a logs folder under the application
 * base directory, or under a temp-directory folder when setting that up throws. The static
 * constructor picks the folder, creates it, prunes old archives and rotates an oversized file
 * before logging startup lines. Every public log call funnels into WriteLog, which holds one lock
 * while it checks size, renames an oversized file to a timestamped archive and appends. I/O errors
 * are swallowed; when neither folder can be prepared, _initialized stays false and logging does
 * nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PdfImageConverter
{
    /// <summary>
    /// 全局日志记录器（支持日志滚动）
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// 5 * 1024 * 1024 = 5,242,880 bytes; rotation happens only once the file is strictly
        /// larger than this, and the check runs before each append, so a file can exceed it by one
        /// entry.
        /// </summary>
        private const long MAX_FILE_SIZE = 5 * 1024 * 1024; // 5MB
        private const int MAX_LOG_FILES = 10; // 最多保留10个日志文件
        private const string LOG_FILE_NAME = "app.log";
        /// <summary>
        /// Matches archived files such as app_&lt;timestamp&gt;.log but not the live app.log, so
        /// cleanup never counts or deletes the current file.
        /// </summary>
        private const string LOG_FILE_PATTERN = "app_*.log";
        
        private static readonly string LogDirectory;
        private static readonly string LogFilePath;
        private static readonly object LogLock = new object();
        private static bool _initialized = false;
        
        static Logger()
        {
            try
            {
                // 日志目录：程序运行目录下的 logs 文件夹
                LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                LogFilePath = Path.Combine(LogDirectory, LOG_FILE_NAME);
                
                // 确保日志目录存在
                InitializeLogSystem();
                // Must be set before the Info calls below, otherwise WriteLog would drop the
                // startup lines.
                _initialized = true;
                
                // 写入启动标记
                Info("==================== 应用程序启动 ====================");
                Info($"日志系统初始化完成，日志目录: {LogDirectory}");
            }
            catch (Exception)
            {
                // 如果初始化失败，尝试备份方案
                try
                {
                    // 备份方案：使用临时目录
                    LogDirectory = Path.Combine(Path.GetTempPath(), "PdfImageConverter", "logs");
                    LogFilePath = Path.Combine(LogDirectory, LOG_FILE_NAME);
                    InitializeLogSystem();
                    _initialized = true;
                }
                catch
                {
                    _initialized = false;
                    // 完全无法创建日志，静默失败
                }
            }
        }
        
        /// <summary>
        /// 初始化日志系统
        /// </summary>
        private static void InitializeLogSystem()
        {
            if (!Directory.Exists(LogDirectory))
            {
                Directory.CreateDirectory(LogDirectory);
            }
            
            // 清理旧日志文件
            CleanupOldLogFiles();
            
            // 检查并轮转当前日志文件
            CheckAndArchiveLogFile();
        }
        
        /// <summary>
        /// 检查并归档日志文件（如果超过大小限制）
        /// </summary>
        private static void CheckAndArchiveLogFile()
        {
            try
            {
                if (File.Exists(LogFilePath))
                {
                    var fileInfo = new FileInfo(LogFilePath);
                    if (fileInfo.Length > MAX_FILE_SIZE)
                    {
                        ArchiveCurrentLogFile();
                    }
                }
            }
            catch (Exception)
            {
                // 忽略归档异常，不影响日志记录
            }
        }
        
        /// <summary>
        /// 归档当前日志文件
        /// </summary>
        private static void ArchiveCurrentLogFile()
        {
            try
            {
                // Local time to the second, so two rotations within the same second would share a
                // name; the loop below then tries _001, _002 and so on until a free name is found.
                string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string archivedFile = Path.Combine(LogDirectory, $"app_{timestamp}.log");
                
                // 如果归档文件名已存在，添加序号
                int counter = 1;
                // Once a free name is found the live file is renamed to it, and the next
                // File.AppendAllText in WriteLog creates a fresh app.log.
                while (File.Exists(archivedFile))
                {
                    archivedFile = Path.Combine(LogDirectory, $"app_{timestamp}_{counter:D3}.log");
                    counter++;
                }
                
                // 移动当前日志文件到归档文件
                File.Move(LogFilePath, archivedFile);
            }
            catch (Exception)
            {
                // 归档失败，忽略
            }
        }
        
        /// <summary>
        /// 清理旧日志文件（保留最新的 MAX_LOG_FILES 个）
        /// </summary>
        private static void CleanupOldLogFiles()
        {
            try
            {
                if (!Directory.Exists(LogDirectory))
                    return;
                
                // Archives are ranked newest first by file creation time, not by the timestamp in
                // their names.
                var logFiles = Directory.GetFiles(LogDirectory, LOG_FILE_PATTERN)
                    .Select(f => new FileInfo(f))
                    .OrderByDescending(f => f.CreationTime)
                    .ToList();
                
                // 如果日志文件数量超过限制，删除最旧的文件
                if (logFiles.Count >= MAX_LOG_FILES)
                {
                    // Keeps the newest MAX_LOG_FILES - 1 = 9 archives so that, with app.log, ten
                    // files remain; with 12 archives, Skip(9) deletes the 3 oldest. Cleanup runs
                    // only from InitializeLogSystem, so archives made during a run are pruned at
                    // the next start.
                    var filesToDelete = logFiles.Skip(MAX_LOG_FILES - 1).ToList();
                    foreach (var file in filesToDelete)
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception)
                        {
                            // 忽略删除失败（可能文件被占用）
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 忽略清理异常
            }
        }
        
        /// <summary>
        /// 记录信息日志
        /// </summary>
        public static void Info(string message)
        {
            WriteLog("INFO", message);
        }
        
        /// <summary>
        /// 记录错误日志
        /// </summary>
        public static void Error(string message, Exception? ex = null)
        {
            string fullMessage = message;
            if (ex != null)
            {
                // Only the outer exception's message and stack trace are added, each on its own
                // line after the message.
                fullMessage += $"\nException: {ex.Message}\nStackTrace: {ex.StackTrace}";
            }
            WriteLog("ERROR", fullMessage);
        }
        
        /// <summary>
        /// 记录警告日志
        /// </summary>
        public static void Warning(string message)
        {
            WriteLog("WARN", message);
        }
        
        /// <summary>
        /// 记录调试日志 - 已禁用（性能优化）
        /// </summary>
        public static void Debug(string message)
        {
            // 已移除 DEBUG 级别日志，减少磁盘 I/O
        }
        
        /// <summary>
        /// 写入日志到文件
        /// </summary>
        private static void WriteLog(string level, string message)
        {
            if (!_initialized)
                return;
                
            // One lock covers the size check, the possible rename and the append, so callers in
            // this process cannot rotate a file another thread is writing to or interleave
            // entries.
            lock (LogLock)
            {
                try
                {
                    // 每次写入前检查文件大小
                    CheckAndArchiveLogFile();
                    
                    string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    // Each entry is a bracketed timestamp with milliseconds, a bracketed level,
                    // then the message; an Error entry with an exception spans several lines.
                    string logEntry = $"[{timestamp}] [{level}] {message}{Environment.NewLine}";
                    
                    File.AppendAllText(LogFilePath, logEntry, Encoding.UTF8);
                }
                catch
                {
                    // 写入失败，静默忽略
                }
            }
        }
        
        /// <summary>
        /// 获取日志文件路径
        /// </summary>
        public static string GetLogPath()
        {
            return LogFilePath;
        }
        
        /// <summary>
        /// 获取日志目录路径
        /// </summary>
        public static string GetLogDirectory()
        {
            return LogDirectory;
        }
        
        /// <summary>
        /// 打开日志目录
        /// </summary>
        public static void OpenLogFolder()
        {
            try
            {
                // Does nothing when the folder is missing; the path is quoted so explorer.exe
                // receives it as one argument even if it contains spaces.
                if (Directory.Exists(LogDirectory))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = "explorer.exe",
                        Arguments = $"\"{LogDirectory}\"",
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception)
            {
                // 忽略打开失败
            }
        }
    }
}
