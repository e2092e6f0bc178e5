/*
 * Describes one asset: relative path, MD5 hash and dependency paths.
 */
using System.Collections.Generic;

public class IcAssetMetaData {
    // 相对路径
    public string RelativePath{get;set;}
    // 资源MD5
    public string MD5{get;set;}
    // 依赖的资源
    public List<string> Dependencies{get;set;}
}
