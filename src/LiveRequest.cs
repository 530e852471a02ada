using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using LiveBB;

namespace LiveBB
{
	public class LiveRequest
	{
		// Method to requests data for given userdata
		public static void RequestData(string nickname, string pwhash) {
			// Firstly, reset the data
			LiveData.ResetData();
			
			// Every failure below ends in a value of LiveData.ErrorMsg. A WebException maps to
			// ErrorConnect and any other exception to ErrorDefault. LiveData was reset first, so a
			// failed call leaves no data from the previous request.
			try {
				// URL to connect
				String url = BaseConfig.Url;
				
				// Prepared parameters
				Encoding enc = Encoding.GetEncoding(BaseConfig.Encoding);
				// Both values are URL-encoded with the configured encoding so the body matches the
				// charset the forum expects. Favorites is appended raw and relies on
				// CheckFavorites allowing only digits and commas.
				String postData = "nick="+HttpUtility.UrlEncode(nickname,enc)+"&passhash="+HttpUtility.UrlEncode(pwhash,enc);
				
				// With favorites ?
				if (UserConfig.EnableFavs)
					postData += "&favids="+UserConfig.Favorites;
				
				// Bytearray for data stream
				byte[] data = enc.GetBytes(postData);
				
				// Request to send the parameters by POST method to the given server
				HttpWebRequest myReq = (HttpWebRequest) WebRequest.Create(url);
				myReq.Method = "POST";
				myReq.ContentType = "application/x-www-form-urlencoded";       
				myReq.UserAgent = "LiveBB ["+nickname+"]";       
				// This is the character count of postData, not the byte count of data. It only
				// matches data.Length when every character encodes to one byte.
				myReq.ContentLength = postData.Length;
				
				// Write the data into the RequestStream
				Stream reqstrm = myReq.GetRequestStream();
				reqstrm.Write(data, 0, data.Length);
				reqstrm.Close();
				
				// Create a new Reader for the request answer
				StreamReader reader = new StreamReader(myReq.GetResponse().GetResponseStream());
				// Birng the answer to a string
				String result = reader.ReadToEnd();
				
				// Close the reader
				reader.Close();
				
				// Write the result into the LastData.xml
				// Create file in the working directory
				FileStream fs = new FileStream("LastData.xml",FileMode.Create);
				// The raw answer is written to the working directory before it is checked, so
				// LastData.xml also holds error replies. ReadDataFromXMLFile reads this file back
				// instead of the string.
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(result);
				sw.Close();
				fs.Close();
				
				// Analyze the answer, set a specified error msg
				if (result == "unknown username")
					LiveData.ErrorMsg = Texts.ErrorUnknownUsername;
				else if(result == "wrong password")
					LiveData.ErrorMsg = Texts.ErrorWrongPassword;
				else if(result == "access denied")
					LiveData.ErrorMsg = Texts.ErrorAccessDenied;
				else if(result == "db error")
					LiveData.ErrorMsg = Texts.ErrorDB;
				else if(result.StartsWith("<!DOCTYPE"))
					LiveData.ErrorMsg = Texts.ErrorBoardDisabled;
				else if(result.StartsWith("<?xml version=\"1.0\" encoding=\"windows-1252\"?>"))
					LiveData.ErrorMsg = Texts.ErrorBoardDisabled;
				else if(result.StartsWith("<?xml version=\"1.0\" ?>")) {
					// Valid xml
					
					// Read file into the livedata
					ReadDataFromXMLFile();
					
				} else LiveData.ErrorMsg = Texts.ErrorUnknown;
			} catch (WebException e) {
				// Log the error/exception def message
				logError(e.Message+"\nErrorString:\n"+e.ToString());
				// ErrorConnect covers every WebException, including HTTP error statuses returned
				// by GetResponse, not only a refused connection.
				LiveData.ErrorMsg = Texts.ErrorConnect;
			} catch (Exception e) {
				// Log the error def message
				logError(e.Message+"\nErrorString:\n"+e.ToString());
				LiveData.ErrorMsg = Texts.ErrorDefault;
			}
		}
		
		
		// Method to log a given error msg
		private static void logError(String errorMsg) {
			// FileMode.Create truncates the log, so LastError.log only ever holds the latest
			// error. A failure here goes to the console and is never rethrown.
			try {
				// Create file in the working directory
				FileStream errorFs = new FileStream("LastError.log",FileMode.Create);
				StreamWriter errorsw = new StreamWriter(errorFs);
				errorsw.Write(DateTime.Now+": "+errorMsg);
				errorsw.Close();
				errorFs.Close();
			} catch (Exception fe) {
				Console.WriteLine("Could not save LastError.log: "+fe.Message);
			}
		}
		
		// Method to parse the given xml-document into the livedata
		private static void ReadDataFromXMLFile() {
			try {
				// Open document
				System.Xml.XmlDocument liveData = new System.Xml.XmlDocument();
				// With no resolver, external DTDs and entities in the forum's answer are not
				// fetched while loading.
				liveData.XmlResolver = null;
				liveData.Load("LastData.xml");
				
				// Get all livebb-tag-nodes
				System.Xml.XmlNodeList liveBBNode = liveData.GetElementsByTagName("livebb");
				
				// Get all child-tag-nodes of the first livebb-node
				// []-Operator is the "getter-method" for the specified element
				liveBBNode = liveBBNode[0].ChildNodes;
				
				// Define foreach-loop to parse all child-tag-nodes
				foreach (System.Xml.XmlNode node in liveBBNode) {
					// Timestamp vom letzten Besuch
					if(node.Name.Equals("timestampLast")) LiveData.TimestampLast = Convert.ToInt32(node.InnerText);
					// Timestamp vom aktuellen Zeitpunkt
					if(node.Name.Equals("timestampNow")) LiveData.TimestampNow = Convert.ToInt32(node.InnerText);
					// Anzahl der ungelesenen PNs
					if(node.Name.Equals("pms")) LiveData.CountPMS = Convert.ToInt32(node.InnerText);
					// Anzahl der new Threads
					if(node.Name.Equals("threads")) LiveData.CountThreads = node.InnerText;
					// Anzahl der new Posts
					if(node.Name.Equals("posts")) LiveData.CountPosts = node.InnerText;
					// Anzahl der Fav-Threads
					if(node.Name.Equals("favthreads")) LiveData.CountFavThreads = node.InnerText;
					// Anzahl der Fav-Posts
					if(node.Name.Equals("favposts")) LiveData.CountFavPosts = node.InnerText;
				}
				
				// Calculate the time span since last write in "am/pm"-format
				LiveData.CalcTimespan();
			} catch (Exception e) {
				// Only the message is logged here. A malformed answer shows ErrorDefault, which
				// points to the log.
				logError(e.Message);
				LiveData.ErrorMsg = Texts.ErrorDefault;
			}
		}
	}
}
