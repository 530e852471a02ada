/*
 * Holds every text the program shows, as static fields that start with English values and that
 * Config/Texts.xml can replace for one language. LoadTexts finds the first Texts element and picks
 * its child whose name equals BaseConfig.Language regardless of case. It then copies the inner
 * text of each of that child's elements into the field of the same name. Other classes read the
 * texts through the static properties, as LiveRequest does when it sets LiveData.ErrorMsg, so any
 * text read before LoadTexts runs, or after it fails, is the English default. The setters let code
 * replace a single text at run time.
 */
using System;
using System.IO;

namespace LiveBB
{
	
	
	/// <summary>
	/// All members are static, so one set of texts is shared by the whole program, and a later
	/// LoadTexts call overwrites it again.
	/// </summary>
	public class Texts
	{
		
		/// <summary>
		/// This is a relative path, so it resolves against the working directory;
		/// Path.DirectorySeparatorChar gives Config\Texts.xml on Windows and Config/Texts.xml on
		/// Unix-like systems.
		/// </summary>
		private static string filename = "Config"+Path.DirectorySeparatorChar+"Texts.xml";
		
		// default values, if loading failed
		private static string newPosts = "new Posts";
		/// <summary>
		/// Any text whose element is absent from the chosen language node keeps the value given
		/// here, so a partial Texts.xml mixes translated and English texts.
		/// </summary>
		private static string newThreads = "new Threads";
		private static string lastVisit = "last Visit";
		private static string posts = "Posts";
		private static string threads = "Threads";
		private static string pm = "PM";
		private static string favPosts = "Fav-Posts";
		private static string favThreads = "Fav-Threads";
		private static string favorites = "Favorites";
		private static string newPM = "New private message!";
		// Menutext Tray
		private static string menuVisible = "Visible";
		private static string menuAlwaysOnTop = "Always on Top";
		private static string menuClickThrough = "Click through";
		private static string menuLocked = "Locked";
		private static string menuPreferences = "Preferences ...";
		private static string menuAbout = "About ...";
		private static string menuExit = "Exit";
		
		// Data request
		private static string requestData = "Request data ...";

		
		// Error messages
		private static string errorMissingData = "Missing personal data";
		/// <summary>
		/// LiveRequest shows this for any failure other than a WebException and for an answer it
		/// cannot parse; the file it names is the one LiveRequest's logError overwrites on each
		/// error.
		/// </summary>
		private static string errorDefault = "Error: see LastError.log";
		private static string errorUnknownUsername = "Unknown username";
		private static string errorWrongPassword = "Wrong password";
		private static string errorAccessDenied = "Access denied";
		private static string errorUnknown = "Unkown error";
		/// <summary>
		/// LiveRequest shows this whenever sending the request or reading the response raises a
		/// WebException.
		/// </summary>
		private static string errorConnect = "ConnectFailure";
		private static string errorDB = "Database error";
		/// <summary>
		/// LiveRequest shows this when the server answers with a page starting with &lt;!DOCTYPE,
		/// or with XML declared as windows-1252 rather than the plain version declaration it
		/// parses.
		/// </summary>
		private static string errorBoardDisabled = "Board disabled";
		
		// Preferences
		private static string preferencesTitle = "Preferences";
		private static string preferencesTransparency = "Transparency";
		private static string preferencesAutostart = "Autostart";
		private static string preferencesNickname = "Nickname";
		private static string preferencesPassword = "Password";
		private static string preferencesPasswordHash = "PW Hash";
		/// <summary>
		/// The format described here is the one UserConfig.CheckFavorites accepts: only digits and
		/// commas, as in 1,13,37; PreferencesErrorFavorites is the message for input that fails
		/// that check.
		/// </summary>
		private static string preferencesFavoritesTooltip = "Enter here the comma-seperated ID-values of your favorite (sub)forums you wish to monitor. You can find these IDs in the link/URL of the several (sub)forum. Example-value: 1,13,37";
		private static string preferencesErrorFavorites = "Favorites-Entry only allows comma-seperated numbers!";
		/// <summary>
		/// The command typed under this tooltip is kept in UserConfig.Browser.
		/// </summary>
		private static string preferencesBrowserTooltip = "[Optional] Enter here your browser (executable command), if the system fails so start the browser when clicked on the link. Example-value: firefox, opera, gnome-open";
		private static string preferencesBrowser = "Browser";
		private static string preferencesOK = "OK";

		
		
		// Getter/Setter
		
		public static string NewPosts {
			// Each property is a plain pass-through to its field; a value set here lasts until
			// LoadTexts runs again and finds the matching element.
			get { return newPosts; }
			set { newPosts = value; }
		}
		
		public static string NewThreads {
			get { return newThreads; }
			set { newThreads = value; }
		}
		
		public static string LastVisit {
			get { return lastVisit; }
			set { lastVisit = value; }
		}
		
		public static string Posts {
			get { return posts; }
			set { posts = value; }
		}
		
		public static string Threads {
			get { return threads; }
			set { threads = value; }
		}
		
		public static string PM {
			get { return pm; }
			set { pm = value; }
		}
		
		public static string FavPosts {
			get { return favPosts; }
			set { favPosts = value; }
		}
		
		public static string FavThreads {
			get { return favThreads; }
			set { favThreads = value; }
		}
		
		public static string Favorites {
			get { return favorites; }
			set { favorites = value; }
		}
		
		public static string NewPM {
			get { return newPM; }
			set { newPM = value; }
		}
		
		
		
		// Menu
		
		public static string MenuVisible {
			get { return menuVisible; }
			set { menuVisible = value; }
		}
		
		public static string MenuAlwaysOnTop {
			get { return menuAlwaysOnTop; }
			set { menuAlwaysOnTop = value; }
		}
		
		public static string MenuClickThrough {
			get { return menuClickThrough; }
			set { menuClickThrough = value; }
		}
		
		public static string MenuLocked {
			get { return menuLocked; }
			set { menuLocked = value; }
		}
		
		public static string MenuPreferences {
			get { return menuPreferences; }
			set { menuPreferences = value; }
		}
		
		public static string MenuAbout {
			get { return menuAbout; }
			set { menuAbout = value; }
		}
		
		public static string MenuExit {
			get { return menuExit; }
			set { menuExit = value; }
		}
		
		public static string RequestData {
			get { return requestData; }
			set { requestData = value; }
		}
		
		
		
		// Error messages
		
		public static string ErrorMissingData {
			get { return errorMissingData; }
			set { errorMissingData = value; }
		}
		
		public static string ErrorDefault {
			get { return errorDefault; }
			set { errorDefault = value; }
		}
		
		public static string ErrorUnknownUsername {
			get { return errorUnknownUsername; }
			set { errorUnknownUsername = value; }
		}
		
		public static string ErrorWrongPassword {
			get { return errorWrongPassword; }
			set { errorWrongPassword = value; }
		}
		
		public static string ErrorAccessDenied {
			get { return errorAccessDenied; }
			set { errorAccessDenied = value; }
		}
		
		public static string ErrorUnknown {
			get { return errorUnknown; }
			set { errorUnknown = value; }
		}
		
		public static string ErrorConnect {
			get { return errorConnect; }
			set { errorConnect = value; }
		}
		
		public static string ErrorDB {
			get { return errorDB; }
			set { errorDB = value; }
		}
		
		public static string ErrorBoardDisabled {
			get { return errorBoardDisabled; }
			set { errorBoardDisabled = value; }
		}
		
		
		// Preferences-Dialog
		
		public static string PreferencesTitle {
			get { return preferencesTitle; }
			set { preferencesTitle = value; }
		}
		
		public static string PreferencesTransparency {
			get { return preferencesTransparency; }
			set { preferencesTransparency = value; }
		}
		
		public static string PreferencesAutostart {
			get { return preferencesAutostart; }
			set { preferencesAutostart = value; }
		}
		
		public static string PreferencesNickname {
			get { return preferencesNickname; }
			set { preferencesNickname = value; }
		}
		
		public static string PreferencesPassword {
			get { return preferencesPassword; }
			set { preferencesPassword = value; }
		}
		
		public static string PreferencesPasswordHash {
			get { return preferencesPasswordHash; }
			set { preferencesPasswordHash = value; }
		}
		
		public static string PreferencesFavoritesTooltip {
			get { return preferencesFavoritesTooltip; }
			set { preferencesFavoritesTooltip = value; }
		}
		
		public static string PreferencesErrorFavorites {
			get { return preferencesErrorFavorites; }
			set { preferencesErrorFavorites = value; }
		}
		
		public static string PreferencesBrowserTooltip {
			get { return preferencesBrowserTooltip; }
			set { preferencesBrowserTooltip = value; }
		}
		
		public static string PreferencesBrowser {
			get { return preferencesBrowser; }
			set { preferencesBrowser = value; }
		}
		
		public static string PreferencesOK {
			get { return preferencesOK; }
			set { preferencesOK = value; }
		}
		
		
		
		
		
		
		// load xml file
		public static void LoadTexts() {
			// Any failure below jumps to the catch and leaves the texts as they are: a missing
			// file, malformed XML, or a file with no Texts element, where topNodeList[0] is null.
			try {
				// Open document
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.Load(filename);
				
				// Get all top-tag-nodes - here this is "Texts"
				System.Xml.XmlNodeList topNodeList = doc.GetElementsByTagName("Texts");
				
				// Get all child-nodes that are inside the top-node
				topNodeList = topNodeList[0].ChildNodes;
				
				// This stays null unless some child's name matches the language.
				System.Xml.XmlNode myNode = null;
				
				// Find the specified language-tag-node
				foreach (System.Xml.XmlNode node in topNodeList) {
					// Both names are lower-cased, so a Language of "German" matches an element
					// named german or GERMAN; if several children match, the loop keeps the last
					// one.
					if (node.Name.ToLower().Equals(BaseConfig.Language.ToLower()))
						myNode = node;
				}
				
				// Have I found the language-node ?
				if (myNode == null) {
					// Returning here keeps every built-in English text, the same result as a
					// failed load.
					Console.WriteLine("Could not find '"+BaseConfig.Language+"' Language-Node in Texts.xml. Using english build-in texts instead.");
					return;
				}
				
				// Get all child-nodes of our specified language-node
				topNodeList = myNode.ChildNodes;
				
				// Define foreach-loop
				foreach (System.Xml.XmlNode node in topNodeList) {
					// Element names are compared case-sensitively here, unlike the language name,
					// so <newposts> is ignored. Unknown elements and comments are skipped, an
					// empty element sets an empty text, and a repeated element leaves its last
					// value. InnerText also joins the text of any nested elements.
					if(node.Name.Equals("NewPosts")) newPosts = node.InnerText;
					if(node.Name.Equals("NewThreads")) newThreads = node.InnerText;
					if(node.Name.Equals("LastVisit")) lastVisit = node.InnerText;
					if(node.Name.Equals("Posts")) posts = node.InnerText;
					if(node.Name.Equals("Threads")) threads = node.InnerText;
					if(node.Name.Equals("PM")) pm = node.InnerText;
					if(node.Name.Equals("FavPosts")) favPosts = node.InnerText;
					if(node.Name.Equals("FavThreads")) favThreads = node.InnerText;
					if(node.Name.Equals("Favorites")) favorites = node.InnerText;
					if(node.Name.Equals("NewPM")) newPM = node.InnerText;
					if(node.Name.Equals("MenuVisible")) menuVisible = node.InnerText;
					if(node.Name.Equals("MenuAlwaysOnTop")) menuAlwaysOnTop = node.InnerText;
					if(node.Name.Equals("MenuClickThrough")) menuClickThrough = node.InnerText;
					if(node.Name.Equals("MenuLocked")) menuLocked = node.InnerText;
					if(node.Name.Equals("MenuPreferences")) menuPreferences = node.InnerText;
					if(node.Name.Equals("MenuAbout")) menuAbout = node.InnerText;
					if(node.Name.Equals("MenuExit")) menuExit = node.InnerText;
					if(node.Name.Equals("RequestData")) requestData = node.InnerText;
					if(node.Name.Equals("ErrorMissingData")) errorMissingData = node.InnerText;
					if(node.Name.Equals("ErrorDefault")) errorDefault = node.InnerText;
					if(node.Name.Equals("ErrorUnknownUsername")) errorUnknownUsername = node.InnerText;
					if(node.Name.Equals("ErrorWrongPassword")) errorWrongPassword = node.InnerText;
					if(node.Name.Equals("ErrorAccessDenied")) errorAccessDenied = node.InnerText;
					if(node.Name.Equals("ErrorUnknown")) errorUnknown = node.InnerText;
					if(node.Name.Equals("ErrorConnect")) errorConnect = node.InnerText;
					if(node.Name.Equals("ErrorDB")) errorDB = node.InnerText;
					if(node.Name.Equals("ErrorBoardDisabled")) errorBoardDisabled = node.InnerText;
					if(node.Name.Equals("PreferencesTitle")) preferencesTitle = node.InnerText;
					if(node.Name.Equals("PreferencesTransparency")) preferencesTransparency = node.InnerText;
					if(node.Name.Equals("PreferencesAutostart")) preferencesAutostart = node.InnerText;
					if(node.Name.Equals("PreferencesNickname")) preferencesNickname = node.InnerText;
					if(node.Name.Equals("PreferencesPassword")) preferencesPassword = node.InnerText;
					if(node.Name.Equals("PreferencesPasswordHash")) preferencesPasswordHash = node.InnerText;
					if(node.Name.Equals("PreferencesFavoritesTooltip")) preferencesFavoritesTooltip = node.InnerText;
					if(node.Name.Equals("PreferencesErrorFavorites")) preferencesErrorFavorites = node.InnerText;
					if(node.Name.Equals("PreferencesBrowserTooltip")) preferencesBrowserTooltip = node.InnerText;
					if(node.Name.Equals("PreferencesBrowser")) preferencesBrowser = node.InnerText;
					if(node.Name.Equals("PreferencesOK")) preferencesOK = node.InnerText;
				}
			} catch (Exception e) {
				// Fields assigned before the exception keep their new values, so a file that fails
				// partway leaves some texts translated and the rest as before.
				Console.WriteLine("Could not load Texts.xml: "+e.Message);
			}
		}
		
	}
}
