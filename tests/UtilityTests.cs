/*
 * Checks the static helpers of BRATALOR.Utility in memory and on temporary files, with no
 * database: text encryption and hashing, the ExtData XML format, configuration and file-name
 * helpers, image thumbnails and crops, logging, input validation, tree lookups and XML result
 * documents. SampleTree builds a small channel tree that WebTests reuses, so any change to its
 * codes, types or EXT_PATH template affects both classes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using BRATALOR.Utility;
using BRATALOR.Utility.Tree;
using BRATALOR.Utility.Web;
using Xunit;

namespace BRATALOR.Tests
{
    // BRATALOR.Utility helpers
    public class UtilityTests
    {
        [Fact]
        public void DesEncryption()
        {
            // Non-ASCII text has to survive the whole trip from string to bytes to ciphertext and
            // back.
            string secret = SystemUtility.DesEncrypt("pay 100 to 李四", "k3y");
            Assert.NotEqual("pay 100 to 李四", secret);
            Assert.Equal("pay 100 to 李四", SystemUtility.DesDecrypt(secret, "k3y"));
            // Decrypting with only the first eight characters of the longer key succeeds, so only
            // those eight characters of a key take part.
            Assert.Equal("exactly8", SystemUtility.DesDecrypt(SystemUtility.DesEncrypt("exactly8", "a key longer than 8"), "a key lo"));
            Assert.Throws<CryptographicException>(() => SystemUtility.DesDecrypt(secret, "other"));

            string sys = SystemUtility.SYSEncrypt("admin");
            // SYSEncrypt is deterministic: equal input gives equal output, and SYSDecrypt reverses
            // it.
            Assert.Equal(sys, SystemUtility.SYSEncrypt("admin"));
            Assert.Equal("admin", SystemUtility.SYSDecrypt(sys));
        }

        [Fact]
        public void Md5AsHex()
        {
            // These are the standard MD5 digests of "abc" and of the empty string, in lower-case
            // hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SystemUtility.GetHashedString("abc"));
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", SystemUtility.GetHashedString(""));
        }

        [Fact]
        public void ExtDataXml()
        {
            SortedList values = new SortedList();
            values.Add("TYPE", "PAGE");
            // The ampersand and angle brackets check that values are escaped when written into XML
            // and unescaped when read back.
            values.Add("EXT_PATH", "a.aspx?x=1&y=<2>");
            string xml = SystemUtility.GenerateExtDataXML01(values);

            SortedList back = SystemUtility.GetFromExtDataXML(xml);
            Assert.Equal(2, back.Count);
            Assert.Equal("a.aspx?x=1&y=<2>", back["EXT_PATH"]);
            Assert.Equal("PAGE", SystemUtility.GetValueFromExtDataXML(xml, "TYPE"));
            // Empty XML or an absent key gives an empty string, and parsing empty XML gives an
            // empty list; neither throws.
            Assert.Equal("", SystemUtility.GetValueFromExtDataXML("", "TYPE"));
            Assert.Equal("", SystemUtility.GetValueFromExtDataXML(xml, "ABSENT"));
            Assert.Empty(SystemUtility.GetFromExtDataXML(""));
        }

        [Fact]
        public void ConfigValueAndNullDefault()
        {
            Assert.Equal("BRATALOR", SystemUtility.GetConfigValue("SiteName"));
            Assert.Equal("N/A", SystemUtility.IsNull(null, "N/A"));
            Assert.Equal("5", SystemUtility.IsNull(5, "N/A"));
        }

        [Fact]
        public void UniqueFileName()
        {
            string name = SystemUtility.GenerateUniqueFileName("photo.JPG");
            DateTime today = DateTime.Today;
            // The prefix is the year, month and day joined without zero padding, then an
            // underscore; the extension keeps its case, and two calls in a row give different
            // names.
            Assert.StartsWith("" + today.Year + today.Month + today.Day + "_", name);
            Assert.EndsWith(".JPG", name);
            Assert.NotEqual(name, SystemUtility.GenerateUniqueFileName("photo.JPG"));
        }

        static Bitmap Drawn()
        {
            // left half red, right half blue
            Bitmap bmp = new Bitmap(200, 100);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.FillRectangle(Brushes.Red, 0, 0, 100, 100);
                g.FillRectangle(Brushes.Blue, 100, 0, 100, 100);
            }
            return bmp;
        }

        [Fact]
        public void Thumbnails()
        {
            Bitmap source = Drawn();
            // The source is 200x100. FixedHeightWidth forces 50x40. WidthBased keeps the 2:1
            // ratio, so width 50 gives height 25 and the height argument is ignored. HeightBased
            // with height 20 gives width 40.
            Assert.Equal(new Size(50, 40), ThumbnailHelper.GetThumbnail(source, 50, 40, ThumbnailMode.FixedHeightWidth).Size);
            Assert.Equal(new Size(50, 25), ThumbnailHelper.GetThumbnail(source, 50, 999, ThumbnailMode.WidthBased).Size);
            Assert.Equal(new Size(40, 20), ThumbnailHelper.GetThumbnail(source, 999, 20, ThumbnailMode.HeightBased).Size);
            Exception e = Assert.ThrowsAny<Exception>(() => ThumbnailHelper.GetThumbnail(source, 50, 40, (ThumbnailMode)9));
            Assert.Equal("Invalid Thumbnail Mode", e.Message);

            // This overload takes x, y, width and height; the 30x30 region starting at x 120 lies
            // wholly in the blue right half.
            Bitmap crop = (Bitmap)ThumbnailHelper.GetThumbnail(source, 120, 10, 30, 30);
            Assert.Equal(Color.Blue.ToArgb(), crop.GetPixel(15, 15).ToArgb());

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "source.png");
            source.Save(file, ImageFormat.Png);
            int width, height;

            // A file path behaves like the bitmap: width 100 on the 200x100 image gives height 50.
            Assert.Equal(new Size(100, 50), ThumbnailHelper.GetThumbnail(file, 100, 0, ThumbnailMode.WidthBased).Size);
            ThumbnailHelper.GetThumbnail(source, Path.Combine(dir, "a.jpg"), 60, 30, ThumbnailMode.FixedHeightWidth, ImageFormat.Jpeg);
            ThumbnailHelper.GetImageSize(Path.Combine(dir, "a.jpg"), out width, out height);
            Assert.Equal(new[] { 60, 30 }, new[] { width, height });
            ThumbnailHelper.GetThumbnail(file, Path.Combine(dir, "b.png"), 0, 10, ThumbnailMode.HeightBased, ImageFormat.Png);
            ThumbnailHelper.GetImageSize(Path.Combine(dir, "b.png"), out width, out height);
            Assert.Equal(new[] { 20, 10 }, new[] { width, height });

            Bitmap fileCrop = (Bitmap)ThumbnailHelper.GetThumbnail(file, 0, 0, 20, 20);
            Assert.Equal(Color.Red.ToArgb(), fileCrop.GetPixel(10, 10).ToArgb());
            // The region from x 90 to x 110 straddles the colour boundary at x 100, so local x 5
            // maps to source x 95 (red) and local x 15 to source x 105 (blue).
            ThumbnailHelper.GetThumbnail(source, Path.Combine(dir, "c.png"), 90, 0, 20, 10, ImageFormat.Png);
            using (Bitmap saved = new Bitmap(Path.Combine(dir, "c.png")))
            {
                Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), saved.GetPixel(15, 5).ToArgb());
            }
            ThumbnailHelper.GetThumbnail(file, Path.Combine(dir, "d.bmp"), 150, 50, 40, 30, ImageFormat.Bmp);
            ThumbnailHelper.GetImageSize(Path.Combine(dir, "d.bmp"), out width, out height);
            Assert.Equal(new[] { 40, 30 }, new[] { width, height });
        }

        [Fact]
        public void LogToFileAndConsole()
        {
            string file = Path.GetTempFileName();
            StringWriter console = new StringWriter();
            TextWriter before = Console.Out;
            Console.SetOut(console);
            try
            {
                SystemLog log = new SystemLog();
                // This line is written before InitLog and StartLog, and the final asserts show it
                // reaches neither the file nor the console.
                log.WriteLog("not started", 1);
                log.InitLog(file);
                log.IsConsoleLog = true;
                // #LOGTYPE# and #MESSAGE# are replaced by the type number and the text, so type 2
                // with "hello" gives "2|hello".
                log.LogFormat = "[#LOGTYPE#]|[#MESSAGE#]";
                log.StartLog();
                log.WriteLog("hello", 2);
                log.StopLog();
            }
            finally
            {
                // Restoring the real console in finally keeps later tests' output intact even if
                // logging throws.
                Console.SetOut(before);
            }
            Assert.Equal("2|hello", File.ReadAllText(file).Trim());
            Assert.Equal("2|hello", console.ToString().Trim());
        }

        [Fact]
        public void DateAndIntegerValidation()
        {
            // Dates are read month first in slash form: 12/25 is valid, February 30 is not, and
            // the dash-separated year-first form is refused.
            Assert.True(ValidationUtility.IsDate("12/25/2020"));
            Assert.False(ValidationUtility.IsDate("2/30/2020"));
            Assert.False(ValidationUtility.IsDate("2020-12-25"));
            Assert.True(ValidationUtility.IsInteger("-42"));
            Assert.False(ValidationUtility.IsInteger("4.2"));
        }

        public static TreeSet SampleTree()
        {
            TreeSet set = new TreeSet("Channels");
            set.Root = new TreeSetItem(1, "Root", "ROOT");
            TreeSetItem news = new TreeSetItem(2, "News", "NEWS");
            TreeSetItem sport = new TreeSetItem(3, "Sport & Fun", "SPORT");
            set.Root.AddChild(news);
            set.Root.AddChild(sport);
            news.AddChild(new TreeSetItem(4, "Local", "LOCAL"));
            foreach (TreeSetItem item in new[] { set.Root, news, sport, news.ChildItems[0] })
            {
                // The root is typed CONTAINER, the sport node SPORT and the rest CHANNEL; the type
                // filter in WebTests depends on these types.
                item.ItemType = item == set.Root ? "CONTAINER" : item == sport ? "SPORT" : "CHANNEL";
                item.ExtData = new SortedList();
                // When links are built, {0}, {1} and {2} take the item's id, code and name.
                item.ExtData.Add("EXT_PATH", "Show.aspx?id={0}&code={1}&name={2}");
            }
            return set;
        }

        [Fact]
        public void TreeLookups()
        {
            TreeSet set = SampleTree();
            Assert.Equal(4, set.GetItemByCode("LOCAL").ItemID);
            Assert.Null(set.GetItemByCode("NONE"));
            Assert.True(set.IsChildByCode("NEWS", "LOCAL"));
            // IsChildByCode searches all descendants, not only direct children, and returns false
            // when the ancestor code is unknown.
            Assert.True(set.IsChildByCode("ROOT", "LOCAL"));
            Assert.False(set.IsChildByCode("SPORT", "LOCAL"));
            Assert.False(set.IsChildByCode("NONE", "LOCAL"));

            TreeSetItem sport = set.GetItemByCode("SPORT");
            set.Root.RemoveChild(sport);
            Assert.Null(set.GetItemByCode("SPORT"));
        }

        [Fact]
        public void XmlAnswerDocuments()
        {
            XmlDocument doc = WebsysUtility.CreateErrorXmlDocument("E42", "bad \"input\" & <more>");
            XmlElement result = (XmlElement)doc.SelectSingleNode("/XFFInterface/Result");
            Assert.Equal("ERROR", result.GetAttribute("resultCode"));
            Assert.Equal("E42", result.GetAttribute("errorCode"));
            // Quotes, the ampersand and angle brackets in the description come back unchanged as
            // the attribute value.
            Assert.Equal("bad \"input\" & <more>", result.GetAttribute("errorDescription"));

            doc = WebsysUtility.CreateSuccessXmlDocument();
            result = (XmlElement)doc.SelectSingleNode("/XFFInterface/Result");
            Assert.Equal("SUCCESS", result.GetAttribute("resultCode"));
            // The attribute returned belongs to doc, so it can be appended to an element of that
            // document.
            result.Attributes.Append(WebsysUtility.CreateXmlAttribute(doc, "count", "3"));
            Assert.Equal("3", result.GetAttribute("count"));
        }
    }
}
