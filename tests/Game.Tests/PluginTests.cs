/*
 * Checks that IcZipPack packs and unpacks a folder tree, and that Unpack skips entries whose names
 * climb out of the target folder. Each test works in its own temporary folder and deletes it at
 * the end.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class PluginTests
{
    static string NewDir()
    {
        // The GUID suffix gives every test its own folder, so tests that run side by side don't
        // share files.
        string dir = Path.Combine(Path.GetTempPath(), "plugin-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ZipPackPacksAndUnpacksAFolder()
    {
        string dir = NewDir();
        string src = Path.Combine(dir, "src");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");

        // Pack takes the folder and writes the zip; Unpack must restore relative paths, including
        // the subfolder.
        IcZipPack.Pack(src, Path.Combine(dir, "pack.zip"));
        string outDir = Path.Combine(dir, "out");
        Directory.CreateDirectory(outDir);
        IcZipPack.Unpack(Path.Combine(dir, "pack.zip"), outDir);

        Assert.Equal("alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
        Assert.Equal("beta", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void UnpackSkipsEntriesThatLeaveTheTargetFolder()
    {
        string dir = NewDir();
        // The archive is built directly with SharpZipLib so that it can hold an entry whose name
        // starts with ../.
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(dir, "evil.zip"))))
        {
            zip.PutNextEntry(new ZipEntry("../escaped.txt"));
            zip.Write(new byte[] { 1, 2, 3 }, 0, 3);
            zip.PutNextEntry(new ZipEntry("kept.txt"));
            zip.Write(new byte[] { 4 }, 0, 1);
        }
        string outDir = Path.Combine(dir, "out");
        Directory.CreateDirectory(outDir);

        // This Unpack overload takes the archive bytes instead of a path.
        IcZipPack.Unpack(File.ReadAllBytes(Path.Combine(dir, "evil.zip")), outDir);

        // If the ../ were followed, escaped.txt would land in dir, one level above outDir; the
        // sibling entry must still unpack.
        Assert.False(File.Exists(Path.Combine(dir, "escaped.txt")));
        Assert.True(File.Exists(Path.Combine(outDir, "kept.txt")));
        Directory.Delete(dir, true);
    }
}
