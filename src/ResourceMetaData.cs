/*
 * Holds a resource's relative path, its MD5 string and the list of its dependencies.
 */
using System.Collections.Generic;

internal class ResourceMetaData
{
    public string RelativePath { get; set; }

    public string MD5 { get; set; }

    public List<string> Dependencies { get; set; }
}
