using Xunit;

namespace LiveBB.Tests
{
	public class PreferencesRulesTests
	{
		[Fact]
		public void TheHashIsTheLowercaseHexOfTheMD5OfTheConfiguredEncoding() {
			BaseConfig.Encoding = "iso-8859-1";
			// Bytes 0x00, 0x04 and 0x09 keep their leading zero.
			Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", UserConfig.getMD5Hash(""));
			Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", UserConfig.getMD5Hash("secret"));
			// The single iso-8859-1 byte 0xfc, not the two UTF-8 bytes.
			Assert.Equal("cf0eece3a23b680f6266a21aabba4d32", UserConfig.getMD5Hash("\u00fc"));
		}

		[Fact]
		public void FavoritesAcceptDigitsAndCommasOnly() {
			Assert.True(UserConfig.CheckFavorites(""));
			Assert.True(UserConfig.CheckFavorites("1,13"));
			Assert.False(UserConfig.CheckFavorites("1,a"));
			Assert.False(UserConfig.CheckFavorites("1, 13"));
		}
	}
}
