// Replacement for the stage loader of the Harmony viewer sample code: reads the clip names of a project folder.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace XML_ProjectLoader
{
    public class XML_StageLoader
    {
        // Every <stage name="..."/> element of the *.xml files at the folder's root, e.g. stage.xml:
        // <stages><stage name="clipA"/><stage name="clipB"/></stages>
        public static List<string> loadStageClipNames(string projectFolder)
        {
            List<string> names = new List<string>();
            string[] files = Directory.GetFiles(projectFolder, "*.xml");
            System.Array.Sort(files);
            foreach (string file in files)
                foreach (XElement stage in XDocument.Load(file).Descendants("stage"))
                    if (stage.Attribute("name") != null)
                        names.Add(stage.Attribute("name").Value);
            return names;
        }
    }
}
