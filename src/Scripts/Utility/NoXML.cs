/*
 * Static helpers that parse XML text and read elements by tag name.
 */
using UnityEngine;
using System.Xml;

public class NoXML {

	public static XmlDocument GetXml(string inText){
		
		XmlDocument xml = new XmlDocument();
		// A null resolver stops the parser from fetching external DTDs or entities.
		xml.XmlResolver = null;
		
		try{
			
			xml.LoadXml(inText);
			
		}catch {
			
			// Any parse error yields null instead of throwing.
			return null;
			
		} 
		
		return xml;
		
	}
	
	public static string GetXmlNodeString(string inTagName , XmlDocument inXml){
		
		// Returns the first matching element's text, or an empty string when the tag is absent.
		if(IsTagInXML(inTagName , inXml)){
			return inXml.GetElementsByTagName(inTagName)[0].InnerText;
		}else{
			return string.Empty ;

		}
	}
	
	public static XmlNodeList GetXmlNodeList(string inTagName , XmlDocument inXml){
		
		return inXml.GetElementsByTagName(inTagName);
		
	}
	
	public static bool IsTagInXML(string inTagName , XmlDocument inXml){
		
		// The list's indexer yields null when no element matches, so a missing tag returns false
		// without an exception.
		if(inXml.GetElementsByTagName(inTagName)[0]==null){
			return false;
		}
		
		return true;
		
	}
	
}
