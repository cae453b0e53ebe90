/*
 * Starts loading an XML resource by creating a GameObject named after the file and attaching an
 * XMLPasser to it. XMLPasser parses the file at once, inside InitPasser, then passes each row to
 * the row callback as a TypeConvert array. After the last row it calls the completion callback.
 * The two shorter constructors turn auto-deletion on, so the GameObject is destroyed once loading
 * ends.
 */
using UnityEngine;
using System;

public class XmlLoader
{
	public XmlLoader(string oFileName, DoWithTypeConvertArray DoEachRol)
	{
		ToLoad(oFileName, true, DoEachRol, null);
	}
	
	public XmlLoader(string oFileName, DoWithTypeConvertArray DoEachRol, DoWithNoParam DoComplete)
	{
		ToLoad(oFileName, true, DoEachRol, DoComplete);
	}
	
	public XmlLoader(string oFileName, bool bAutoDelete, DoWithTypeConvertArray DoEachRol, DoWithNoParam DoComplete)
	{
		ToLoad(oFileName, bAutoDelete, DoEachRol, DoComplete);
	}
	
	void ToLoad(string oFileName, bool bAutoDelete, DoWithTypeConvertArray DoEachRol, DoWithNoParam DoComplete)
	{
		GameObject _obj = new GameObject(oFileName);
		XMLPasser _passer = _obj.AddComponent<XMLPasser>();
		_passer.InitPasser(oFileName, bAutoDelete, DoEachRol, DoComplete);
	}
}


public class XMLPasser : XmlFileReader
{
	public static DoWithString ERROR_REPORTER;
	
	DoWithTypeConvertArray m_DoLoadNodeData;
	DoWithNoParam m_DoComplete;
	string oXmlFileName;
	
	public void InitPasser(string oFileName,bool bAutoDelete, DoWithTypeConvertArray DoEachRol, DoWithNoParam DoComplete)
	{
		oXmlFileName = oFileName;
		
		// Auto-delete is set before LoadXML because LoadXML checks the flag at its end.
		if(bAutoDelete)
		{
			SetAutoDel();
		}
		
		m_DoLoadNodeData = DoEachRol;
		m_DoComplete = DoComplete;
		LoadXML(oFileName);
	}
	
	public override void LoadNodeData()
	{
		// Builds one TypeConvert per child element of the current row, so the callback's array
		// indices follow the order of the row's children.
		TypeConvert[] _convert = new TypeConvert[GetNodeChildCount()];
		
		for (int i = 0; i < GetNodeChildCount(); i++)
		{
			_convert[i] = this[i];
		}
		
		if (m_DoLoadNodeData != null)
		{
			m_DoLoadNodeData(_convert);
		}
	}
	
	public override void IsComplete()
	{

		base.IsComplete();
		
		// Exceptions from the completion callback are caught and logged with the file name, and
		// passed to ERROR_REPORTER when it is set. Exceptions from row callbacks are not caught
		// here.
		try 
		{
			if (m_DoComplete != null)
			{
				m_DoComplete();
			}
		} 
		catch (Exception ex) 
		{
			if (ERROR_REPORTER != null) { ERROR_REPORTER(oXmlFileName + " , " + ex.ToString()); }
			Debug.LogError(oXmlFileName + " , " + ex.ToString());
		}
	}
}
