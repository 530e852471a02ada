using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using LiveBB;

namespace LiveBB
{	
	
	/// <summary>
	/// These are process-wide settings with defaults. LoadConfig either writes the defaults to
	/// UserConfig.xml or replaces them with values read from it.
	/// </summary>
	public class UserConfig
	{
		
		private static string filename = "Config"+Path.DirectorySeparatorChar+"UserConfig.xml";
		
		// default UserConfig-values here
		
		// opacity of the mainwindow
		private static double opacity = 0.7;
		// position of widow on desktop
		private static int posX = 400;
		private static int posY = 200;
		// always on top
		private static bool alwaysOnTop = false;
		// click through window
		private static bool clickThrough = false;
		// window is locked (no drag allowed)
		private static bool locked = false;
		// is visible at startup
		private static bool visible = true;
		// start at system startup
		private static bool autostart = false;
		// Favorites
		private static bool enableFavs = false;
		private static string favorites = "";
		// Browser to open when clicked on a link
		private static string browser = "";
		
		// personal data
		private static string nickname = "";
		private static string pwhash = "";
		
		
		
		// Getter/Setter here
		
		// Window opacity value (0.0 means totally hidden!)
		public static double Opacity {
			get { return opacity; }
			set { opacity = value; }
		}
		
		// X-Position of window on desktop
		public static int PosX {
			get { return posX; }
			set { posX = value; }
		}
		// Y-Position of window on desktop
		public static int PosY {
			get { return posY; }
			set { posY = value; }
		}
		
		// always on top ?
		public static bool AlwaysOnTop {
			get { return alwaysOnTop; }
			set { alwaysOnTop = value; }
		}
		
		// click-through ?
		public static bool ClickThrough {
			get { return clickThrough; }
			set { clickThrough = value; }
		}
		
		public static bool Locked {
			get { return locked; }
			set { locked = value; }
		}
		
		public static bool Visible {
			get { return visible; }
			set { visible = value; }
		}

		
		public static bool Autostart {
			get { return autostart; }
			set { autostart = value; }
		}

		public static bool EnableFavs {
			get { return enableFavs; }
			set { enableFavs = value; }
		}

		
		public static string Favorites {
			get { return favorites; }
			set { favorites = value; }
		}
		
		public static string Browser {
			get { return browser; }
			set { browser = value; }
		}
		
		public static string Nickname {
			get { return nickname; }
			set { nickname = value; }
		}
		
		public static string PWHash {
			get { return pwhash; }
			set { pwhash = value; }
		}
		
		
		// load and save on startup
		public static void LoadConfig() {
			// If not exists savethe config else load the config
			if(!File.Exists(filename)) SaveConfigFile();
			else ReadConfigFromFile();
		}
		
		public static void SaveConfigFile() {
			try {
				// Create file in the configuration-directory (other directory = "Config\\Filename")
				FileStream fs = File.Open(filename,FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);
					// xml for Opacity, PosX, PosY ...
					sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
					sw.WriteLine("<UserConfig>");
					// Opacity is stored as a whole percentage and read back divided by 100. For
					// example, 0.7 is written as 70, and 0.29, whose product is 28.999..., as 29.
					sw.WriteLine("\t<Opacity>"+(int)Math.Round(opacity*100)+"</Opacity>");
					
					sw.WriteLine("\t<Position>");
					sw.WriteLine("\t\t<X>"+posX+"</X>");
					sw.WriteLine("\t\t<Y>"+posY+"</Y>");
					sw.WriteLine("\t</Position>");
					
					// bool writes as "True"/"False", which Convert.ToBoolean accepts when reading.
					sw.WriteLine("\t<AlwaysOnTop>"+alwaysOnTop+"</AlwaysOnTop>");
					sw.WriteLine("\t<ClickThrough>"+clickThrough+"</ClickThrough>");
					sw.WriteLine("\t<Locked>"+locked+"</Locked>");
					sw.WriteLine("\t<Visible>"+visible+"</Visible>");
					sw.WriteLine("\t<Autostart>"+autostart+"</Autostart>");
					sw.WriteLine("\t<EnableFavs>"+enableFavs+"</EnableFavs>");
					sw.WriteLine("\t<Favorites>"+favorites+"</Favorites>");
					sw.WriteLine("\t<Browser>"+SecurityElement.Escape(browser)+"</Browser>");
					// The nickname is URL-encoded, which keeps XML-special characters out of the
					// file, and ReadConfigFromFile decodes it again. The browser command is written
					// with XML escapes, which InnerText reads back; Favorites holds none.
					sw.WriteLine("\t<Nickname>"+HttpUtility.UrlEncode(nickname)+"</Nickname>");
					sw.WriteLine("\t<PWHash>"+pwhash+"</PWHash>");
					sw.WriteLine("</UserConfig>");
				sw.Close();
				fs.Close();
			} catch (Exception e) {
				Console.WriteLine("Could not save UserConfig.xml: "+e.Message);
			}
		}
		
		// xml parsing of userconfig file
		private static void ReadConfigFromFile() {
			// Fields read before a failing entry keep their new values, and the rest keep their
			// defaults. The error only reaches the console.
			try {
				// Open document
				System.Xml.XmlDocument userDoc = new System.Xml.XmlDocument();
				userDoc.Load(filename);
				
				// Get all userconfig-tag-nodes
				System.Xml.XmlNodeList userConfigNode = userDoc.GetElementsByTagName("UserConfig");
				
				// Get all child-tag-nodes of the first userconfig-node
				// []-Operator is the "getter-method" for the specified element
				userConfigNode = userConfigNode[0].ChildNodes;
				
				// Define foreach-loop to parse all child-tag-nodes
				foreach (System.Xml.XmlNode node in userConfigNode) {
					/*
					 *  Read single values here 
					 */
					// Opacity and Position
					if(node.Name.Equals("Opacity")) opacity = Convert.ToDouble(node.InnerText)/100;
					// Position holds nested X and Y elements, and a missing one keeps its current
					// value.
					if(node.Name.Equals("Position")) {
						foreach (System.Xml.XmlNode subnode in node.ChildNodes) {
							if(subnode.Name.Equals("X")) posX = Convert.ToInt32(subnode.InnerText);
							if(subnode.Name.Equals("Y")) posY = Convert.ToInt32(subnode.InnerText);
						}
					}
					
					// AlwaysOnTop
					if(node.Name.Equals("AlwaysOnTop")) alwaysOnTop = Convert.ToBoolean(node.InnerText);
					// ClickThrough
					if(node.Name.Equals("ClickThrough")) clickThrough = Convert.ToBoolean(node.InnerText);
					// Locked
					if(node.Name.Equals("Locked")) locked = Convert.ToBoolean(node.InnerText);
					// Visible
					if(node.Name.Equals("Visible")) visible = Convert.ToBoolean(node.InnerText);
					// Autostart
					if(node.Name.Equals("Autostart")) autostart = Convert.ToBoolean(node.InnerText);
					// EnableFavs
					if(node.Name.Equals("EnableFavs")) enableFavs = Convert.ToBoolean(node.InnerText);
					// Favorites
					if(node.Name.Equals("Favorites")) favorites = node.InnerText;
					// Browser
					if(node.Name.Equals("Browser")) browser = node.InnerText;
					// Nickname
					if(node.Name.Equals("Nickname")) nickname = HttpUtility.UrlDecode(node.InnerText);
					// PWHash
					if(node.Name.Equals("PWHash")) pwhash = node.InnerText;
					
				}
			} catch (Exception e) {
				Console.WriteLine("Could not load UserConfig.xml: "+e.Message);
			}
		}
		
		
		
		
		
		// Get the md5 hash of a given string
		public static string getMD5Hash(String toEncode) {
			// hash algorithm
			MD5 hashManager = new MD5CryptoServiceProvider();
			// Encoding from the base config
			Encoding enc = Encoding.GetEncoding(BaseConfig.Encoding);
			// the hash of the string's bytes in that charset
			byte[] hashBytes = hashManager.ComputeHash(enc.GetBytes(toEncode));
			// The hex string is lowercase with two characters per byte, giving 32 characters for
			// the 16-byte MD5 result. For example, byte 0x0a becomes "0a".
			return byteToString(hashBytes);
		}
		// Little method to get string out of the hashBytes 
		private static String byteToString(byte[] bytearray) {
			String output = "";
			foreach(byte b in bytearray){
				// Padding keeps every byte two digits wide. Without it, 0x0a would give just "a"
				// and shift the rest of the string.
				if(b < 16) output += "0"+b.ToString("x");
				else output += b.ToString("x");
			}
			return output;
		}
		
		// Method to check if the favorite-entry is valid
		public static bool CheckFavorites(String favorites) {
			// An empty string counts as valid, and so do repeated or leading commas such as ",,1".
			// Only the characters are checked, not the shape of the list.
			String allowed = "0123456789,";
			bool valid = true;
			for(int i = 0; i < favorites.Length; i++) {
				if (allowed.IndexOf(favorites[i]) == -1)
					valid = false;
			}
			
			return valid;
		}
	}
}
