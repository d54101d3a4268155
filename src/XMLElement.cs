/*
 * Represents one XML element node holding its name in value, a parent link, a child list and an
 * attribute list. Every constructor stores the given parent and, when it is not null, appends the
 * new element to the parent's Children, so creating a node under a parent also links it downward.
 * The two shorter constructors start with empty lists for whatever was not supplied.
 */
using System.Collections.Generic;
using UnityEngine;


/**
 * a node with value represent by string
 */
[System.Serializable]
public class XMLElement : IXMLNode
{
	public XMLElement ( string name, IXMLNode parent, List<IXMLNode> children, List<XMLAttribute> attributes )
	{
		valueString   = name;
		parentNode    = parent;
		// The lists passed in are stored as the same list objects, so later edits by the caller
		// show up in this element.
		childList     = children;
		attributeList = attributes;
		if (parent != null)
		{
			parent.Children.Add(this);
		}
	}

	public XMLElement ( string name, IXMLNode parent, List<IXMLNode> children ) 
	{
		valueString   = name;
		parentNode    = parent;
		childList     = children;
		attributeList = new List<XMLAttribute>();
		if (parent != null)
		{
			parent.Children.Add(this);
		}
	}

	public XMLElement ( string name, IXMLNode parent ) 
	{
		valueString   = name;
		parentNode    = parent;
		childList     = new List<IXMLNode>();
		attributeList = new List<XMLAttribute>();
		if (parent != null)
		{
			parent.Children.Add(this);
		}
	}

	public string value
	{
		get {
			return valueString;
		}
		set {
			valueString = value;
		}
	}

	public XMLNodeType type
	{
		get {
			// This is always Element, whatever name the node holds.
			return XMLNodeType.Element;
		}
	}

	public IXMLNode Parent
	{
		get {
			// Parent has no setter, so the link is fixed at construction.
			return parentNode;
		}
	}

	public List<IXMLNode> Children
	{
		get {
			return childList;
		}
		set {
			childList = value;
		}
	}

	public List<XMLAttribute> Attributes
	{
		get {
			return attributeList;
		}
		set {
			attributeList = value;
		}
	}
	
	protected string valueString;

	protected IXMLNode parentNode;

	protected List<IXMLNode> childList;

	protected List<XMLAttribute> attributeList;
}
