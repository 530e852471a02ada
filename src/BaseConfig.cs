/*
 * Holds application-wide settings as static fields with built-in defaults, which LoadConfig can
 * overwrite from an XML file in the Config folder. LoadConfig takes the first BaseConfig element
 * and copies the text of each recognised child into the matching field. Children with other names
 * are ignored, and settings with no element keep their current values. Any failure is written to
 * the console and stops the load at that point, so fields already assigned stay changed. Other
 * classes read the values through the static properties.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;

namespace LiveBB {
  public class BaseConfig {

    /// <summary>
    /// A relative path, so it depends on the process's current directory.
    /// </summary>
    private static string filename = "Config" + Path.DirectorySeparatorChar + "BaseConfig.xml";
    private static string imagePath = "Images" + Path.DirectorySeparatorChar;
    private static string soundPath = "Sound" + Path.DirectorySeparatorChar;
    private static string title = "LiveBB";
    private static string link = "";
    private static string url = "";
    private static string encoding = "iso-8859-1";
    private static string language = "english";
    private static Color backColor = Color.FromArgb(255, 255, 255);
    private static Color foreColor = Color.FromArgb(0, 0, 0);
    private static string linuxFont = "Arial";
    private static string linuxFontSize = "8";

    // statische Eigenschaften

    public static string ImagePath {
      get { return imagePath; }
    }

    public static string SoundPath {
      get { return soundPath; }
    }

    public static string Title {
      get { return title; }
      set { title = value; }
    }

    public static string Link {
      get { return link; }
      set { link = value; }
    }

    public static string Url {
      get { return url; }
      set { url = value; }
    }

    public static string Encoding {
      get { return encoding; }
      set { encoding = value; }
    }

    public static string Language {
      get { return language; }
      set { language = value; }
    }

    public static Color BackColor {
      get { return backColor; }
      set { backColor = value; }
    }
    public static Color ForeColor {
      get { return foreColor; }
      set { foreColor = value; }
    }

    public static string LinuxFont {
      get { return linuxFont; }
      set { linuxFont = value; }
    }

    public static string LinuxFontSize {
      get { return linuxFontSize; }
      set { linuxFontSize = value; }
    }

    public static void LoadConfig() {
      try {
        int R = 0;
        int G = 0;
        int B = 0;
        XmlDocument doc = new XmlDocument();
        // With no resolver, loading does not fetch external resources such as DTDs.
        doc.XmlResolver = null;
        doc.Load(filename);
        XmlNodeList nl = doc.GetElementsByTagName("BaseConfig");
        // With no BaseConfig element this line throws, and the catch block reports it.
        nl = nl[0].ChildNodes;
        foreach (XmlNode node in nl) {
          // Names are compared case-sensitively, and a repeated element overwrites the earlier
          // value.
          if (node.Name.Equals("Title")) Title = node.InnerText;
          if (node.Name.Equals("Link")) link = node.InnerText;
          if (node.Name.Equals("Url")) url = node.InnerText;
          if (node.Name.Equals("Encoding")) encoding = node.InnerText;
          if (node.Name.Equals("Language")) language = node.InnerText;
          // R, G and B are shared with the ForeColor block and never reset, so a missing component
          // carries over. For example, BackColor 255/255/255 followed by a ForeColor with only R=0
          // gives ForeColor (0, 255, 255).
          if (node.Name.Equals("BackColor")) {
            foreach (XmlNode node2 in node.ChildNodes) {
              if (node2.Name.Equals("R")) R = Convert.ToInt32(node2.InnerText);
              if (node2.Name.Equals("G")) G = Convert.ToInt32(node2.InnerText);
              if (node2.Name.Equals("B")) B = Convert.ToInt32(node2.InnerText);
            }
            // FromArgb throws for components outside 0–255, and Convert.ToInt32 throws on
            // non-numeric text. Either exception ends the load in the catch block.
            backColor = Color.FromArgb(R, G, B);
          }
          if (node.Name.Equals("ForeColor")) {
            foreach (XmlNode node2 in node.ChildNodes) {
              if (node2.Name.Equals("R")) R = Convert.ToInt32(node2.InnerText);
              if (node2.Name.Equals("G")) G = Convert.ToInt32(node2.InnerText);
              if (node2.Name.Equals("B")) B = Convert.ToInt32(node2.InnerText);
            }
            foreColor = Color.FromArgb(R, G, B);
          }
          if (node.Name.Equals("LinuxFont")) LinuxFont = node.InnerText;
          if (node.Name.Equals("LinuxFontSize")) LinuxFontSize = node.InnerText;
        }
      }
      catch (Exception ex) {
        Console.WriteLine("Could not load BaseConfig.xml: " + ex.Message);
      }
    }

  }
}
