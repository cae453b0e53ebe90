/*
 * Loads an XML text asset from Resources/XML and walks the children of the root's first child as
 * rows, skipping comment nodes. For each row it calls LoadNodeData while m_NodeData points at that
 * row, and the indexer reads that row's child texts. Parsing runs under the en-US culture, and
 * IsComplete restores the previous culture, so overrides must call the base method.
 */
using UnityEngine;
using System.Globalization;
using System.Threading;
using System.Xml;

public abstract class XmlFileReader : MonoBehaviour
{
	CultureInfo oldCulture;
	XmlNode m_NodeData;
	
	public TypeConvert this[int iRow]
	{
		get { return new TypeConvert(m_NodeData.ChildNodes[iRow].InnerText); }
	}
	
	public int GetNodeChildCount()
	{
		return m_NodeData.ChildNodes.Count;
	}

	public void LoadXML(string filename)
	{
		oldCulture = Thread.CurrentThread.CurrentCulture;
		// Fixes "." as the decimal separator, so a value such as "0.75" parses the same on every
		// device locale.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

		TextAsset asset = (TextAsset)Resources.Load("XML/" + filename);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(asset.text);
		
		XmlNode node = doc.DocumentElement;
		node = node.FirstChild;

		foreach (XmlNode item in node)
		{
			m_NodeData = item;
		
			if (m_NodeData.OuterXml.ToString().StartsWith("<!--"))
			{ // 若為註解，則略過
			}
			else
			{
				LoadNodeData();
			}
		}
		IsComplete();
		
		// bIsAutoDelete must be set before LoadXML runs, because it is read only here, after all
		// rows and the completion step.
		if(bIsAutoDelete)
		{
			LoadDone();
		}
	}
	
	public abstract void LoadNodeData();
	
	public virtual void IsComplete()
	{
		Thread.CurrentThread.CurrentCulture = oldCulture;
	}
	
	bool bIsAutoDelete;
	public void SetAutoDel()
	{
		bIsAutoDelete = true;
	}
	
	protected virtual void LoadDone()
	{
		DestroyImmediate(gameObject);
	}
}
