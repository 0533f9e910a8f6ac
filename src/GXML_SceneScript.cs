/*
 * Converts each listed text resource into an XML file in the documents directory, named by prefix
 * and index ("out" gives out0.xml, out1.xml). The root generator is reset before each run so no
 * table or indent carries over.
 */
using System.IO;

using UnityEngine;

public class GXML_SceneScript : MonoBehaviour
{
	public GenerateXML rootGXML;
	public string[] inputFileNames;
	public string outputFileNamePrefix;

	// Use this for initialization
	void Start ()
	{
		for(int i=0;i<inputFileNames.Length;i++){
			string textFileName = inputFileNames[i];
			string outputFileName = outputFileNamePrefix+i+".xml";
			rootGXML.textFileName = textFileName;
			string path = SystemUtils.DocumentDirectory()+outputFileName;
        	FileStream stream = File.Open(path, FileMode.Create);
			try {
				rootGXML.reset();
				rootGXML.parseToXML(stream);
			} finally {
				stream.Close ();
			}

			Debug.Log("done:"+textFileName);
		}
	}
}
