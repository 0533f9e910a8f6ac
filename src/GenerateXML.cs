/*
 * Writes tab-separated tables from text resources as nested XML. parseToXML loads its table once
 * and points child generators at resources named parent name, underscore and child root name. It
 * then writes one entry per data row or column, and every child writes its own elements inside
 * each entry. A key of __SEPARATOR__ ends the current pass and records where the next call
 * resumes, so repeated child calls walk successive sections of one table.
 */
using System;
using System.IO;
using System.Text;

using UnityEngine;

public class GenerateXML : MonoBehaviour
{
	public bool isRecordByRow;
	public string textFileName;
	public int tabCount;
	public string prefix;
	public string suffix;
	public string rootName;
	public string entryName;
	public GenerateXML []childGXML;
	
	private string [][] strArray;
	private int entryIndexInit = 0;
	private string tabSpace = string.Empty;
	
	/* functions */
	private static byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }
	
	public void reset(){
		entryIndexInit = 0;
		strArray = null;
		tabSpace = string.Empty;
	}
	
	public void parseToXML(FileStream stream)
	{
		// Loading runs only on the first call after reset; later calls reuse strArray and continue
		// from entryIndexInit.
		if(strArray==null)	{
			for(int i=0;i<tabCount;i++){
				tabSpace += "\t";
			}
			
			TextAsset ta = (TextAsset)Resources.Load(textFileName);
    		// Windows line ends become \n and trailing newlines are dropped before the text is
    		// split into rows and tab-separated cells.
    		string [] strRow = ta.text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
			strArray = new string[strRow.Length][];
    		for (int i = 0; i < strRow.Length; i++)
    		{
				strArray[i] = strRow[i].Split('\t'); 
			}
			
			for(int j=0; j<childGXML.Length; j++){
				GenerateXML child = childGXML[j];
				child.reset();
				child.textFileName = textFileName+"_"+child.rootName;
				// Children indent two tabs deeper than this generator.
				child.tabCount = tabCount+2;
			}
		}
		
		int instanceX=0, instanceY=0 ;
		int entryCount=0, fieldCount=0;
		// Row 0 and column 0 hold keys, so they are excluded: 4 rows of 3 cells read by row give 3
		// entries of 2 fields.
		if(isRecordByRow){
			entryCount = strArray.Length-1;
			fieldCount = strArray[0].Length-1;
		}else{
			entryCount = strArray[0].Length-1;
			fieldCount = strArray.Length-1;
		}  

		string str = "<"+rootName+">\n";
		writeString(stream,prefix+str);
		for(int i=entryIndexInit;i<entryCount;i++){
			string entryKey ;
			if(isRecordByRow){
				instanceY=i+1;
				entryKey = strArray[instanceY][0];
			}else{
				instanceX=i+1;
				entryKey = strArray[0][instanceX];			
			}       
			// The separator itself is skipped, and the next call starts just past it.
			if(entryKey=="__SEPARATOR__"){
				entryIndexInit = i+1;
				break;
			}
			
			str = "\t<"+entryName+">\n";
			writeString(stream,str);
			for(int j=0; j<fieldCount; j++){
				string fieldName;
				if(isRecordByRow){
					instanceX=j+1;
					fieldName = strArray[0][instanceX];
				}else{
					instanceY=j+1;
					fieldName = strArray[instanceY][0];
				}   

				str = "\t\t<"+fieldName+">";
				str += strArray[instanceY][instanceX]; 
				str = str+"</"+fieldName+">\n";
				writeString(stream,str);
			}
			
			for(int j=0; j<childGXML.Length; j++){
				GenerateXML childXML = childGXML[j];
				childXML.parseToXML(stream);
			}
			str = "\t</"+entryName+">\n";
			writeString(stream,str);
		}
		
		str = "</"+rootName+">\n";
		writeString(stream,str+suffix);
	}
	
	private void writeString(FileStream stream , string writeStr)
	{
		// Each write is prefixed with tabSpace, which indents all output of this generator.
		byte[] tBytes = StringToUTF8ByteArray(tabSpace+writeStr);
		stream.Write(tBytes, 0, tBytes.Length);		
	}
}
