/*
 * Tests the Framework cache, security, encoding, XML, enum and collection helpers, plus the
 * Evderix models and the tempo and bar parsers. CacheFactory is static, so a cache test first
 * clears its keys and hands it a MemoryCache. The Auto* calls then build keys from the model type
 * (its Description attribute, or else its type name) and read and write through that store.
 * MemoryCache keeps strings, hashes and lists in three in-memory dictionaries, so the tests can
 * check raw stored values directly. The other tests call each helper with fixed inputs and compare
 * the result with a known output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Evderix.Manager.Extensions;
using Evderix.Shared;
using Evderix.Shared.HttpModels;
using Framework;
using Framework.Extensions;
using Framework.Extensions.Security;
using Xunit;

namespace LorvaRel.Tests
{
    /// <summary>
    /// The Description "users" becomes the key base, so AutoSet with id "5" stores under
    /// mem:users#5. CachedPlain has no Description, so its type name is used.
    /// </summary>
    [Description("users")]
    public class CachedUser : ICacheModel { public string Name { get; set; } }
    public class CachedPlain : ICacheModel { public int N { get; set; } }

    /// <summary>The caller's store handed to CacheFactory: plain dictionaries in memory.</summary>
    class MemoryCache : ICacheFactory
    {
        /// <summary>
        /// Public so tests can read the raw JSON that CacheFactory stored.
        /// </summary>
        public readonly Dictionary<string, string> Values = new();
        readonly Dictionary<string, Dictionary<string, string>> hashes = new();
        readonly Dictionary<string, List<string>> lists = new();
        /// <summary>
        /// Returns the hash for a key, creating and storing an empty one on first use. A
        /// HashExists, HashGet or HashLength call on an unknown key therefore adds an entry, and
        /// Exists then reports true for that key.
        /// </summary>
        Dictionary<string, string> H(string key) => hashes.TryGetValue(key, out var h) ? h : hashes[key] = new();
        List<string> L(string key) => lists.TryGetValue(key, out var l) ? l : lists[key] = new();
        /// <summary>
        /// Only prefixes "mem:" and appends field as given. The "#" in keys like mem:users#5 comes
        /// from what the caller passes.
        /// </summary>
        public string BuildKey(string key, string field = "") => "mem:" + key + field;
        public object GetInstance() => this;
        public bool Exists(string key) => Values.ContainsKey(key) || hashes.ContainsKey(key) || lists.ContainsKey(key);
        /// <summary>
        /// Uses non-short-circuit |, so the key is removed from all three dictionaries. The result
        /// is true if any of them held it.
        /// </summary>
        public bool Delete(string key) => Values.Remove(key) | hashes.Remove(key) | lists.Remove(key);
        /// <summary>
        /// ToList runs Delete on every key before Any looks at the results. Any alone would stop at
        /// the first true and leave later keys in place.
        /// </summary>
        public bool Delete(string[] key) => key.Select(Delete).ToList().Any(x => x);
        public string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        public bool Set(string key, string model, TimeSpan? expire = null) { Values[key] = model; return true; }
        public bool HashExists(string key, string field) => H(key).ContainsKey(field);
        public Dictionary<string, string> HashGet(string key) => H(key);
        public string[] HashGet(string key, string[] field) => field.Select(f => HashGet(key, f)).ToArray();
        public string HashGet(string key, string field) => H(key).TryGetValue(field, out var v) ? v : null;
        public void HashSet(string key, string field, string model) => H(key)[field] = model;
        public bool HashRemove(string key, string field) => H(key).Remove(field);
        /// <summary>
        /// ToList makes every field be removed, as in Delete above.
        /// </summary>
        public bool HashRemove(string key, string[] field) => field.Select(f => HashRemove(key, f)).ToList().Any(x => x);
        public long HashLength(string key) => H(key).Count;
        /// <summary>
        /// A missing value counts as 0 and the sum is stored back as a decimal string. Incrementing
        /// a missing key by 1 stores "1" and returns 1.
        /// </summary>
        public long Increment(string key, int count = 1) { var n = long.Parse(Get(key) ?? "0") + count; Values[key] = n.ToString(); return n; }
        public Task<long> IncrementAsync(string key, int count = 1) => Task.FromResult(Increment(key, count));
        /// <summary>
        /// PagedInsert adds at the front of the list, and PagedAppend adds at the end.
        /// </summary>
        public void PagedInsert(string key, string[] value) => L(key).InsertRange(0, value);
        public void PagedInsert(string key, string value) => L(key).Insert(0, value);
        public void PagedAppend(string key, string[] value) => L(key).AddRange(value);
        public void PagedAppend(string key, string value) => L(key).Add(value);
        /// <summary>
        /// Pages are zero-based. On the list [0,1,2,3], page 1 of size 2 skips 2 items and returns
        /// 2 and 3, with a count of 4.
        /// </summary>
        public (long Count, string[] Data) PagedList(string key, int page, int pagesize) =>
            (L(key).Count, L(key).Skip(page * pagesize).Take(pagesize).ToArray());
    }

    public class CacheFactoryTests
    {
        [Fact]
        public void AutoCallsKeyModelsByTheirDescriptionOrName()
        {
            var store = new MemoryCache();
            // Clears CacheFactory's static key state so keys built in other tests do not carry
            // over.
            CacheFactory.ClearKeys();
            CacheFactory.Initialization(store);
            Assert.True(CacheFactory.AutoSet(new CachedUser { Name = "li" }, "5"));
            // AutoSet serializes the model to JSON and stores it under the Description-based key.
            Assert.Equal("{\"Name\":\"li\"}", store.Values["mem:users#5"]);
            Assert.Equal("li", CacheFactory.AutoGet<CachedUser>("5").Name);
            // An id with nothing stored gives null, not an empty model.
            Assert.Null(CacheFactory.AutoGet<CachedUser>("6"));

            CacheFactory.AutoHashSet("a", new CachedPlain { N = 1 });
            CacheFactory.AutoHashSet("b", new CachedPlain { N = 2 });
            // Two fields, a and b, in the single hash mem:CachedPlain.
            Assert.Equal(2, CacheFactory.AutoHashLength<CachedPlain>());
            Assert.Equal(new[] { 1, 2 }, CacheFactory.AutoHashGet<CachedPlain>(new[] { "a", "b" }).Select(s => s.N));
            Assert.True(CacheFactory.AutoHashRemove<CachedPlain>("a"));
            // After a is removed, b must still be in the same hash, checked straight in the store.
            Assert.True(store.HashExists("mem:CachedPlain", "b"));

            // Appending 1, 2, 3 and then inserting 0 at the front gives [0,1,2,3]. Page 1 of size
            // 2 is therefore "2,3" and the total is 4.
            CacheFactory.AutoPagedAppend(new List<CachedUser> { new() { Name = "1" }, new() { Name = "2" }, new() { Name = "3" } });
            CacheFactory.AutoPagedInsert(new CachedUser { Name = "0" });
            var (count, page) = CacheFactory.AutoPagedList<CachedUser>(1, 2);
            Assert.Equal((4L, "2,3"), (count, string.Join(",", page.Select(s => s.Name))));
            // AutoDelete removes the model's key, after which AutoExists must report false.
            Assert.True(CacheFactory.AutoDelete<CachedUser>());
            Assert.False(CacheFactory.AutoExists<CachedUser>());
        }

        [Fact]
        public void KeysBuiltFromManyThreadsAreMappedOnce()
        {
            CacheFactory.Initialization(new MemoryCache());
            // Each of 300 rounds clears the keys and makes 8 parallel BuildKey calls race to
            // create the same key. Every caller must get mem:CachedPlain#x.
            for (var i = 0; i < 300; i++)
            {
                CacheFactory.ClearKeys();
                Parallel.For(0, 8, _ => Assert.Equal("mem:CachedPlain#x", typeof(CachedPlain).BuildKey("x")));
            }
        }
    }

    /// <summary>
    /// Low has a description and a "cn" group text, High has only a description, and Mute has
    /// neither. The enum tests rely on these three cases.
    /// </summary>
    public enum Tone
    {
        [Description("低")] [GroupEnum("cn", "低音")] Low = 1,
        [Description("高")] High = 2,
        Mute = 3
    }

    public class FrameworkRulesTests
    {
        [Fact]
        public void RsaRoundTripsAndSignaturesVerify()
        {
            var rsa = new RsaExtensions();
            // Encrypt and Decrypt on the same instance must round-trip text that is not ASCII.
            Assert.Equal("和弦 C", rsa.Decrypt(rsa.Encrypt("和弦 C")));
            var sign = rsa.SignData("data", "SHA256");
            Assert.True(rsa.VerifyData("data", sign, "SHA256"));
            // Changing one character of the data must make verification fail.
            Assert.False(rsa.VerifyData("date", sign, "SHA256"));
            // A signature checked against the public key of a different, new instance must fail.
            Assert.False(RsaExtensions.VerifyData("data", sign, "SHA256", new RsaExtensions().PublicKey));
        }

        [Fact]
        public void HashesAndPasswords()
        {
            // MD5 of "abc" as lowercase hex. ToMD5 must give the same result as GetMd5.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashExtensions.GetMd5("abc"));
            Assert.Equal(HashExtensions.GetMd5("吉他"), "吉他".ToMD5());
            // SHA-256 of "abc" as lowercase hex.
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", HashExtensions.GetSha256("abc"));
            var salt = MemberShip.GenerateSalt();
            // The salt is base64 text for 16 bytes.
            Assert.Equal(16, Convert.FromBase64String(salt).Length);
            // The same password with the same salt always encodes the same way. The overload
            // without a salt must give a different result.
            Assert.Equal("pw".EncodePassword(salt), "pw".EncodePassword(salt));
            Assert.NotEqual("pw".EncodePassword(salt), "pw".EncodePassword());
            Assert.Equal(12, MemberShip.MakePassword(12).Length);
            // A length that is too large returns a message beginning "长度过长！" instead of a
            // password.
            Assert.StartsWith("长度过长！", MemberShip.MakePassword(1000));
        }

        [Fact]
        public void EncodingsRoundTripAndFileBomIsRead()
        {
            Assert.Equal("吉他公园", System.EncodingExtensions.DecryptBase64(System.EncodingExtensions.EncryptBase64("吉他公园")));
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", System.EncodingExtensions.EncryptBase64AndMD5("abc"));
            // Input made only of whitespace gives an empty string rather than a hash.
            Assert.Equal("", System.EncodingExtensions.EncryptBase64AndMD5("  "));
            var file = Path.GetTempFileName();
            // Each write sets the leading bytes that GetFileEncodeType reads. UTF-16 little-endian
            // with a BOM maps to Unicode, and UTF-8 with a BOM maps to UTF8.
            File.WriteAllText(file, "x", new UnicodeEncoding(false, true));
            Assert.Equal(Encoding.Unicode, file.GetFileEncodeType());
            File.WriteAllText(file, "x", new UTF8Encoding(true));
            Assert.Equal(Encoding.UTF8, file.GetFileEncodeType());
            // An empty file has no BOM, so it falls back to Encoding.Default.
            File.WriteAllBytes(file, new byte[0]);
            Assert.Equal(Encoding.Default, file.GetFileEncodeType());
            // The two bytes FF FE alone are enough to be read as Unicode.
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xFE });
            Assert.Equal(Encoding.Unicode, file.GetFileEncodeType());
            File.Delete(file);
        }

        [Fact]
        public void XmlRoundTrips()
        {
            var xml = new Item { Name = "a<b" }.ToXml();
            // ToXml escapes < as &lt;, writes no declaration, and uses the type name as the root.
            Assert.Equal("<Item><Name>a&lt;b</Name></Item>", xml);
            Assert.Equal("a<b", xml.FromXml<Item>().Name);
            var dict = new SortedDictionary<string, string> { ["b"] = "2", ["a"] = "<1>" };
            // Dictionary ToXml writes an xml root with one element per key, in the sorted order a
            // then b, and wraps each value in CDATA.
            Assert.Equal("<xml><a><![CDATA[<1>]]></a><b><![CDATA[2]]></b></xml>", dict.ToXml());
            Assert.Equal("<1>", dict.ToXml().FromXml()["a"]);
            // FromXml on a string that has a declaration maps each child element name to its text.
            Assert.Equal("n", "<?xml version=\"1.0\"?><xml><Name>n</Name></xml>".FromXml()["Name"]);
            // ToCDATAXml uses an xml root instead of the type name and wraps values in CDATA.
            Assert.Equal("<xml><Name><![CDATA[n]]></Name></xml>", new Item { Name = "n" }.ToCDATAXml());
        }

        [Fact]
        public void EnumDescriptionsGroupsAndLists()
        {
            Assert.Equal("高", Tone.High.GetEnumDesc());
            Assert.Equal("低", typeof(Tone).GetEnumDesc(1));
            // Mute has no Description, so its description is an empty string.
            Assert.Equal("", typeof(Tone).GetEnumDesc(3));
            // With a group name, the GroupEnum text for that group is returned instead of the
            // Description.
            Assert.Equal("低音", Tone.Low.GetEnumDesc("cn"));
            Assert.Equal("低音", typeof(Tone).GetEnumDesc(1, "cn"));
            // ListItem includes only members that have a description, so Mute is left out. With
            // "cn", only Low has a group text.
            Assert.Equal(new[] { "低", "高" }, typeof(Tone).ListItem().Select(s => s.Text));
            Assert.Equal(new[] { "低音" }, typeof(Tone).ListItem("cn").Select(s => s.Text));
            // ListItemByNameValue lists all three members. With "cn" it keeps only Low, with the
            // name as Text and the number as Value.
            Assert.Equal(3, typeof(Tone).ListItemByNameValue().Count);
            Assert.Equal(new[] { "Low:1" }, typeof(Tone).ListItemByNameValue("cn").Select(s => s.Text + ":" + s.Value));
            // ListItemByName keeps every member, giving null as the Text for Mute.
            Assert.Equal(new[] { "低", "高", null }, typeof(Tone).ListItemByName().Select(s => s.Text));
        }

        [Fact]
        public void EnumerableHelpers()
        {
            Assert.Equal("1;2;3", new[] { 1, 2, 3 }.ExpandAndToString(";"));
            // An empty sequence gives null rather than an empty string.
            Assert.Null(new int[0].ExpandAndToString());
            Assert.True(Enumerable.Empty<int>().IsEmpty());
            // The predicate is applied only when the flag is true. With false, all items pass.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 2, 3 }.Where(x => x > 1, false));
            Assert.Equal(new[] { 2, 3 }, new[] { 1, 2, 3 }.Where(x => x > 1, true));
            Assert.Equal("a-b", new[] { "a", "b" }.JoinAsString("-"));
            // Splits on the comma and trims the space before the second part.
            Assert.Equal(new[] { "古典吉他", "民谣吉他" }, "古典吉他, 民谣吉他".ToSplitString());
            // A null query leaves the URL unchanged.
            Assert.Equal("u", "u".BuildUrl(null));
            var table = new[] { new { N = (int?)1, At = (DateTime?)null } }.CopyToDataTable();
            // An int? column gets the type int, and a null value is stored as DBNull.
            Assert.Equal((typeof(int), 1, DBNull.Value), (table.Columns["N"].DataType, table.Rows[0]["N"], table.Rows[0]["At"]));
        }
    }

    public class EvderixTests
    {
        [Fact]
        public void ModelBaseSignsTicketVersionTokenAndKey()
        {
            var m = new ModelBase<Item>();
            // A new ModelBase has Version "1.0" by default.
            Assert.Equal("1.0", m.Version);
            // Sign is ToMD5 of Ticket, Version, Token and the fixed key string, joined with no
            // separator.
            Assert.Equal($"{m.Ticket}1.0{m.Token}YOUR_API_SIGN_KEY".ToMD5(), m.Sign);
        }

        [Fact]
        public void TempoNamesByRange()
        {
            // TempoInfo.Get maps a beat count to a tempo name by range. A value past every range,
            // such as 300, gives an empty string.
            Assert.Equal("小快板", TempoInfo.Get(120));
            Assert.Equal("庄板", TempoInfo.Get(40));
            Assert.Equal("很快", TempoInfo.Get(150));
            Assert.Equal("", TempoInfo.Get(300));
        }

        [Fact]
        public void GetBarParsesBarsAndBeats()
        {
            // The text holds two bars on separate lines. The empty line left by "\r\n\n" is not
            // counted. The first bar has two beats, and its first beat lists the strings 1 and 2,
            // which are read back as 0 and 1.
            var bars = TempoExtensions.GetBar("1,2|4|0|1-3|8|1|0\r\n\n6|4|0|1");
            Assert.Equal(2, bars.Count);
            var beat = bars[0].Beats[0];
            Assert.Equal(new[] { 0, 1 }, beat.Strings);
            Assert.Equal((4, 0, 1, 1), (beat.Duration, beat.PickType, beat.PlayType, beat.MaxStrings));
            Assert.Equal(2, bars[0].BeatCount);
            // A string list with an empty entry after the comma fails with FormatException.
            Assert.Throws<FormatException>(() => TempoExtensions.GetBar("1,|4|0|1"));
        }
    }
}
