/*
 * Tests that the static UserConfig, BaseConfig and Texts classes read and write their XML files in
 * the Config folder of each test's fresh working directory. Each test sets the static values,
 * writes or removes a file, and then loads it. The assertions cover the stored form of each value,
 * which values survive bad entries or a missing file, and how the language node is chosen.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace LiveBB.Tests
{
	public class ConfigTests : WorkingDirectoryTest
	{
		/// <summary>
		/// Relative path, so it resolves inside the temporary directory that WorkingDirectoryTest
		/// makes current.
		/// </summary>
		private static string userFile = Path.Combine("Config", "UserConfig.xml");

		[Fact]
		public void UserConfigIsWrittenWhereThereIsNoFileAndReadBackAsSaved() {
			// No UserConfig.xml exists yet, so LoadConfig writes the current values out and the
			// nickname appears in the new file.
			UserConfig.Nickname = "first";
			UserConfig.LoadConfig();
			Assert.Contains("<Nickname>first</Nickname>", File.ReadAllText(userFile));

			UserConfig.Opacity = 0.29;
			UserConfig.Nickname = "a<b&c d";
			UserConfig.Favorites = "1,13";
			UserConfig.Locked = true;
			UserConfig.PosX = 12;
			UserConfig.SaveConfigFile();
			string xml = File.ReadAllText(userFile);
			// Opacity is stored as a whole percentage, so 0.29 becomes 29. The nickname is
			// URL-encoded: '<' becomes %3c, '&' becomes %26 and a space becomes '+'.
			Assert.Contains("<Opacity>29</Opacity>", xml);
			Assert.Contains("<Nickname>a%3cb%26c+d</Nickname>", xml);

			// Every value is overwritten before loading, so each assertion below can only pass on
			// what the file held.
			UserConfig.Opacity = 0.1;
			UserConfig.Nickname = "";
			UserConfig.Favorites = "";
			UserConfig.Locked = false;
			UserConfig.PosX = 0;
			UserConfig.LoadConfig();
			Assert.Equal(0.29, UserConfig.Opacity);
			Assert.Equal("a<b&c d", UserConfig.Nickname);
			Assert.Equal("1,13", UserConfig.Favorites);
			Assert.True(UserConfig.Locked);
			Assert.Equal(12, UserConfig.PosX);
		}

		[Fact]
		public void ABadUserConfigEntryKeepsTheValuesReadBeforeIt() {
			UserConfig.Opacity = 0.7;
			UserConfig.Nickname = "before";
			// "maybe" is no boolean, so reading stops at Locked: Opacity 40, read before it,
			// becomes 0.4, while Nickname, after it, keeps "before".
			File.WriteAllText(userFile, "<UserConfig><Opacity>40</Opacity><Locked>maybe</Locked><Nickname>after</Nickname></UserConfig>");
			UserConfig.LoadConfig();
			Assert.Equal(0.4, UserConfig.Opacity);
			Assert.Equal("before", UserConfig.Nickname);
		}

		[Fact]
		public void BaseConfigReadsTitleLinkUrlAndBothColours() {
			File.WriteAllText(Path.Combine("Config", "BaseConfig.xml"), "<BaseConfig><Title>Board</Title><Link>http://link/</Link><Url>http://url/</Url>"
				+ "<BackColor><R>1</R><G>2</G><B>3</B></BackColor><ForeColor><R>4</R><G>5</G></ForeColor></BaseConfig>");
			BaseConfig.LoadConfig();
			Assert.Equal("Board", BaseConfig.Title);
			Assert.Equal("http://link/", BaseConfig.Link);
			Assert.Equal("http://url/", BaseConfig.Url);
			Assert.Equal(Color.FromArgb(1, 2, 3), BaseConfig.BackColor);
			// A component missing under ForeColor keeps the one read under BackColor.
			Assert.Equal(Color.FromArgb(4, 5, 3), BaseConfig.ForeColor);
		}

		[Fact]
		public void BaseConfigKeepsItsValuesWhenTheFileIsMissing() {
			// The fresh directory has no BaseConfig.xml, so LoadConfig must leave these values
			// untouched.
			BaseConfig.Title = "Title";
			BaseConfig.Url = "http://url/";
			BaseConfig.BackColor = Color.Red;
			BaseConfig.LoadConfig();
			Assert.Equal("Title", BaseConfig.Title);
			Assert.Equal("http://url/", BaseConfig.Url);
			Assert.Equal(Color.Red, BaseConfig.BackColor);
		}

		[Theory]
		[InlineData("german", "neue Beiträge")]
		[InlineData("french", "new Posts")]
		public void TextsPickTheLanguageNodeWhateverItsCaseElseKeepTheDefaults(string language, string newPosts) {
			// "german" finds the German node despite the case difference; "french" has no node, so
			// NewPosts keeps the value assigned just below.
			File.WriteAllText(Path.Combine("Config", "Texts.xml"), "<Texts><English><NewPosts>english</NewPosts></English><German><NewPosts>neue Beiträge</NewPosts></German></Texts>");
			Texts.NewPosts = "new Posts";
			BaseConfig.Language = language;
			Texts.LoadTexts();
			// Language is static and outlives this test, so it is put back before the assertion
			// can fail.
			BaseConfig.Language = "english";
			Assert.Equal(newPosts, Texts.NewPosts);
		}
	}
}
