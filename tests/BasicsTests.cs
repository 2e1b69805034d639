/*
 * Checks several small helpers in isolation: a zip and unzip round trip, parsing a cloud resource
 * entry, turning bare unicode escape codes into text, and FloatRanges, which keeps its ranges
 * sorted and merges overlaps.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PELVIREX;
using UnityEngine;
using Xunit;

public class BasicsTests
{
    [Fact]
    public void ZipThenUnzipGivesTheFilesBack() // J22
    {
        // The data folder only serves as scratch space. No scene is started.
        var d = App.NewData();
        var src = Directory.CreateDirectory(Path.Combine(d, "src"));
        File.WriteAllText(Path.Combine(src.FullName, "a.txt"), "zażółć");
        var big = new byte[200000];
        new System.Random(1).NextBytes(big);
        Directory.CreateDirectory(Path.Combine(src.FullName, "sub"));
        File.WriteAllBytes(Path.Combine(src.FullName, "sub", "b.bin"), big);
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(src.FullName, "sub", "deep")).FullName, "c.txt"), "c");
        object zipped = null, unzipped = null;
        var names = new List<string>();
        // The folder "sub" is packed with everything below it. The entry "missing" does not exist
        // and must not stop the zip.
        ZipTool.Zip(Path.Combine(d, "out.gz"), src.FullName, new[] { "a.txt", "sub", "missing" }, o => zipped = o);
        Assert.True(Engine.RunUntil(() => zipped != null, 300));
        Assert.Equal(true, zipped);
        // The fourth argument receives each unpacked file name.
        ZipTool.Unzip(Path.Combine(d, "out.gz"), Path.Combine(d, "dst"), o => unzipped = o, n => names.Add(n));
        Assert.True(Engine.RunUntil(() => unzipped != null, 300));
        Assert.Equal(true, unzipped);
        // Only bare file names are reported. They are compared after sorting, because this test
        // does not check their order.
        Assert.Equal(new[] { "a.txt", "b.bin", "c.txt" }, names.OrderBy(n => n));
        // c.txt, packed from sub/deep, lands directly in dst, so unzipping places every file at
        // the top level.
        Assert.Equal("c", File.ReadAllText(Path.Combine(d, "dst", "c.txt")));
        Assert.Equal("zażółć", File.ReadAllText(Path.Combine(d, "dst", "a.txt")));
        Assert.Equal(big, File.ReadAllBytes(Path.Combine(d, "dst", "b.bin")));
    }

    [Fact]
    public void ServerResourceParsesAnEntry() // J23
    {
        var r = new ServerResource(new JSONObject("{\"id\":\"7\",\"name\":\"Tablica\",\"description\":\"d\",\"icon\":\"\",\"splash\":\"s\",\"type\":\"1\",\"price\":\"0\",\"hash\":\"h\"," +
            "\"grade\":{\"count\":\"4\",\"sum\":\"14\"},\"files\":[{\"id\":1,\"type\":3,\"name\":\"i\",\"url\":\"files/icon.png\"},{\"id\":2,\"type\":1,\"name\":\"p\",\"url\":\"files/pack\"},{\"id\":3,\"type\":1,\"name\":\"e\",\"url\":\"\"}]}"));
        Assert.Equal("7", r.id);
        Assert.Equal("0", r.size);
        // The average is sum over count, 14 / 4 = 3.5.
        Assert.Equal(3.5f, r.gradeAvg);
        Assert.Equal("files/icon.png", r.icon);
        // The entry with an empty url is dropped, and "files/pack" comes back as "files/pack.dat".
        // The icon's url also appears in the list.
        Assert.Equal(new[] { "files/icon.png", "files/pack.dat" }, r.files.ConvertAll(f => f.url));
    }

    [Fact]
    public void ConvertToUTF8ReplacesEscapeCodes() // J27
    {
        App.NewData();
        // Adds a UTF8 component to the scene before the static converter is called.
        new GameObject("UTF8").AddComponent<UTF8>();
        // The codes carry no backslash. For example, "u017c" becomes ż and "u00f3" becomes ó.
        Assert.Equal("Zażółć gęślą jaźń", UTF8.ConvertToUTF8("Zau017cu00f3u0142u0107 gu0119u015blu0105 jau017au0144"));
    }

    static List<FloatRange> Ranges(FloatRanges r)
    {
        // The ranges list is private, so it is read through reflection.
        return (List<FloatRange>)typeof(FloatRanges).GetField("ranges", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r);
    }

    [Fact]
    public void FloatRangesKeepOrderAndMerge() // J54
    {
        var r = new FloatRanges();
        r.AddRange(new FloatRange(5, true, 6, true));
        r.AddRange(new FloatRange(2, true, 3, true));
        r.AddRange(new FloatRange(8, true, 9, true));
        r.AddRange(new FloatRange(0, true, 1, true));
        // Ranges added out of order come back sorted by their start.
        Assert.Equal(new float[] { 0, 2, 5, 8 }, Ranges(r).ConvertAll(x => x.start));
        // [0.5, 2.5] overlaps both [0, 1] and [2, 3], so the three become a single range [0, 3].
        r.AddRange(new FloatRange(0.5f, true, 2.5f, true));
        Assert.Equal(new float[] { 0, 5, 8 }, Ranges(r).ConvertAll(x => x.start));
        Assert.Equal(3f, Ranges(r)[0].end);
        // (6, 7], which opens at 6 where [5, 6] closes, is kept as a range of its own, so the
        // count becomes 4.
        r.AddRange(new FloatRange(6, false, 7, true));
        Assert.Equal(4, Ranges(r).Count);
        // [-1, 10] covers every range held so far, so only it remains.
        r.AddRange(new FloatRange(-1, true, 10, true));
        Assert.Equal(new float[] { -1 }, Ranges(r).ConvertAll(x => x.start));
        // [-3, -1), which ends open where [-1, 10] starts closed, is kept separate.
        r.AddRange(new FloatRange(-3, true, -1, false));
        Assert.Equal(new float[] { -3, -1 }, Ranges(r).ConvertAll(x => x.start));
    }
}
