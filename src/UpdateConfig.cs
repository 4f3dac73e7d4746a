using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PdfImageConverter
{
    /// <summary>
    /// 更新配置类
    /// </summary>
    public class UpdateConfig
    {
        /// <summary>
        /// 当前版本号
        /// </summary>
        public string Version { get; set; } = "1.0";
        
        /// <summary>
        /// 最新版本号
        /// </summary>
        public string LatestVersion { get; set; } = "";
        
        /// <summary>
        /// 更新历史记录
        /// </summary>
        public UpdateHistoryEntry[] UpdateHistory { get; set; } = Array.Empty<UpdateHistoryEntry>();
        
        /// <summary>
        /// 变更日志网址
        /// </summary>
        public string ChangelogUrl { get; set; } = "";
    }
    

    
    /// <summary>
    /// 更新历史记录条目
    /// </summary>
    public class UpdateHistoryEntry
    {
        /// <summary>
        /// 兼容性基础版本
        /// </summary>
        public string? BaseVersion { get; set; }
        
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; } = "";
        
        /// <summary>
        /// 发布日期
        /// </summary>
        public string ReleaseDate { get; set; } = "";
        
        /// <summary>
        /// 更新描述
        /// </summary>
        public string Description { get; set; } = "";
    }
    
    /// <summary>
    /// 技术更新清单类
    /// </summary>
    public class TechnicalManifest
    {
        /// <summary>
        /// 清单版本
        /// </summary>
        public string ManifestVersion { get; set; } = "";
        
        /// <summary>
        /// 构建信息
        /// </summary>
        public ManifestBuildInfo BuildInfo { get; set; } = new ManifestBuildInfo();
        
        /// <summary>
        /// 文件列表
        /// </summary>
        public List<ManifestFile> Files { get; set; } = new List<ManifestFile>();
        
        /// <summary>
        /// 原生文件信息
        /// </summary>
        public Dictionary<string, NativeFileInfo> NativeFiles { get; set; } = new Dictionary<string, NativeFileInfo>();
    }
    
    /// <summary>
    /// 技术清单构建信息类
    /// </summary>
    public class ManifestBuildInfo
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        public string Version { get; set; } = "";
        
        /// <summary>
        /// 上一个版本（用于计算增量更新）
        /// </summary>
        public string PreviousVersion { get; set; } = "";
    }
    
    /// <summary>
    /// 技术清单文件条目类
    /// </summary>
    public class ManifestFile
    {
        /// <summary>
        /// 文件相对路径
        /// </summary>
        public string Path { get; set; } = "";
        
        /// <summary>
        /// 文件状态：amend（修改）、add（新增）、del（删除）
        /// </summary>
        public string Status { get; set; } = "";
        
        /// <summary>
        /// 文件类别
        /// </summary>
        public string Category { get; set; } = "";
    }
    
    /// <summary>
    /// 原生文件信息类
    /// </summary>
    public class NativeFileInfo
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string Path { get; set; } = "";
    }
}
