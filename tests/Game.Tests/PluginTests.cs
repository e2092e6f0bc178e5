using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class PluginTests
{
    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "plugin-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void LuaScriptCallsBackIntoTheRegisteredLibrary()
    {
        // The script reads the script parameters through IcLua.GetLuaParams and reports them in
        // its error, which IcLuaEngine logs as a warning.
        string name = "plugin-tests-" + Guid.NewGuid().ToString("N");
        string resDir = Path.Combine(AppContext.BaseDirectory, "Resources");
        Directory.CreateDirectory(resDir);
        File.WriteAllText(Path.Combine(resDir, name + ".txt"), "error('params=' .. IcLua.GetLuaParams())");
        TextAsset script = Resources.Load<TextAsset>(name);

        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            IcLuaEngine.InitLuaEngine();
            CGameWorld.g_ScriptParams = "gate-7";
            IcLuaEngine.ExecLuaFile(script, "test.lua");
        }
        finally
        {
            Console.SetOut(stdout);
            File.Delete(Path.Combine(resDir, name + ".txt"));
        }
        Assert.Contains("test.lua exec errCode: LUA_ERRRUN", log.ToString());
        Assert.Contains("params=gate-7", log.ToString());
    }

    [Fact]
    public void LzmaKeepsAFileAndAnEmptyOne()
    {
        string dir = NewDir();
        foreach (byte[] data in new[] { new byte[0], System.Text.Encoding.ASCII.GetBytes("yinku\t0\nyinku\t0\n") })
        {
            File.WriteAllBytes(Path.Combine(dir, "in.bin"), data);
            IcZip.CompressFileLZMA(Path.Combine(dir, "in.bin"), Path.Combine(dir, "in.lzma"));
            IcZip.DecompressFileLZMA(Path.Combine(dir, "in.lzma"), Path.Combine(dir, "out.bin"));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "out.bin")));
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ZipPackPacksAndUnpacksAFolder()
    {
        string dir = NewDir();
        string src = Path.Combine(dir, "src");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");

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
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(dir, "evil.zip"))))
        {
            zip.PutNextEntry(new ZipEntry("../escaped.txt"));
            zip.Write(new byte[] { 1, 2, 3 }, 0, 3);
            zip.PutNextEntry(new ZipEntry("kept.txt"));
            zip.Write(new byte[] { 4 }, 0, 1);
        }
        string outDir = Path.Combine(dir, "out");
        Directory.CreateDirectory(outDir);

        IcZipPack.Unpack(File.ReadAllBytes(Path.Combine(dir, "evil.zip")), outDir);

        Assert.False(File.Exists(Path.Combine(dir, "escaped.txt")));
        Assert.True(File.Exists(Path.Combine(outDir, "kept.txt")));
        Directory.Delete(dir, true);
    }
}
