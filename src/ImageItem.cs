/*
 * Holds an image file path together with a small preview bitmap that the constructor decodes
 * immediately, so creating an item reads the file and any load error surfaces from the
 * constructor.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace PdfImageConverter
{
    // 图片项类
    public class ImageItem
    {
        public string FilePath { get; set; }
        public BitmapSource PreviewImage { get; set; }
        
        public string FileName => Path.GetFileName(FilePath);
        
        public ImageItem(string filePath)
        {
            FilePath = filePath;
            PreviewImage = LoadImage(filePath);
        }
        
        private BitmapImage LoadImage(string filePath)
        {
            // 加载缩略图（性能优化：使用 DecodePixelWidth 避免解码全分辨率图片）
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(filePath);
            // Height is scaled to keep the aspect ratio, so only a 100-pixel-wide thumbnail is
            // held in memory.
            bitmap.DecodePixelWidth = 100; // 加载缩略图，性能更好
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            bitmap.Freeze(); // 性能优化：冻结对象以提高跨线程访问性能
            return bitmap;
        }
    }
}
