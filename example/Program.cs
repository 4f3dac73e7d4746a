/*
 * Reads an update config and a technical manifest from the JSON files named by the first two
 * arguments, prints their fields, then loads each further argument as an image and prints its
 * preview size. Each image is loaded separately, and a failure is reported to both the console and
 * Logger before moving on to the next one. The log path is printed and its folder opened only
 * after every image has been tried. Exit code 1 means too few arguments; otherwise the code
 * returns 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace PdfImageConverter.Example
{
    /// <summary>
    /// 示例程序：读取更新配置和技术清单，加载图片缩略图，并记录日志
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Only the two JSON paths are required; any number of image paths, including none, may
            // follow.
            if (args.Length < 2)
            {
                Console.WriteLine("用法: Example.exe <更新配置 .json> <技术清单 .json> [图片文件...]");
                return 1;
            }
            
            // 更新配置
            var config = JsonSerializer.Deserialize<UpdateConfig>(File.ReadAllText(args[0]))!;
            Console.WriteLine($"当前版本: {config.Version}");
            Console.WriteLine($"最新版本: {config.LatestVersion}");
            Console.WriteLine($"变更日志: {config.ChangelogUrl}");
            foreach (var entry in config.UpdateHistory)
            {
                // BaseVersion is null when the JSON omits it, so it is printed as 无 instead of an
                // empty gap.
                Console.WriteLine($"  {entry.Version}（基础版本: {entry.BaseVersion ?? "无"}）{entry.ReleaseDate} {entry.Description}");
            }
            
            // 技术清单
            var manifest = JsonSerializer.Deserialize<TechnicalManifest>(File.ReadAllText(args[1]))!;
            Console.WriteLine($"清单版本: {manifest.ManifestVersion}");
            Console.WriteLine($"构建版本: {manifest.BuildInfo.Version}，上一个版本: {manifest.BuildInfo.PreviousVersion}");
            foreach (var file in manifest.Files)
            {
                Console.WriteLine($"  [{file.Status}] {file.Category} {file.Path}");
            }
            foreach (var native in manifest.NativeFiles)
            {
                Console.WriteLine($"  原生文件 {native.Key}: {native.Value.Path}");
            }
            
            // 图片缩略图
            foreach (string imageFile in args.Skip(2))
            {
                // The catch covers one file at a time, so one unreadable image does not stop the
                // loop.
                try
                {
                    // Relative paths are resolved against the current directory before reaching
                    // ImageItem. Because LoadImage is not inlined, a missing WPF assembly fails at
                    // this call inside the try rather than while Main itself is compiled.
                    LoadImage(Path.GetFullPath(imageFile));
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"加载图片失败: {imageFile}: {ex.Message}");
                    // The exception goes to Logger as well, so the log keeps its details beyond
                    // the message shown on the console.
                    Logger.Error($"加载图片失败: {imageFile}", ex);
                }
            }
            
            Console.WriteLine($"日志文件: {Logger.GetLogPath()}");
            Logger.OpenLogFolder();
            return 0;
        }
        
        /// <summary>
        /// 加载一张图片的缩略图（WPF 类型只出现在此方法中：Mono 缺少 PresentationCore，只有这里失败）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadImage(string filePath)
        {
            var item = new ImageItem(filePath);
            Console.WriteLine($"{item.FileName}: {item.PreviewImage.PixelWidth} x {item.PreviewImage.PixelHeight}");
            Logger.Info($"已加载图片: {item.FileName}");
        }
    }
}
