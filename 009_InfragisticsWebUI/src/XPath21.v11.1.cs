/*
 * Presents an object graph as XML element nodes for XPath queries. Each node keeps its parent, its
 * first child and its siblings as IXPathDataNavigableObject links and reaches them through their
 * Xml property. Attributes are built lazily into a Hashtable by a caller-supplied delegate. The
 * single-argument constructor sets only the parent, so Initialize must run before the node has a
 * name, owner, children or siblings. CreateNavigator wraps the node in an XPathDataNavigator.
 */
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Infragistics.Collections;
using Hashtable = System.Collections.Hashtable;
using System.Xml.Schema;

namespace Infragistics.Web.UI
{
    #region XPathDataNavigable
    
    /// <summary>
    /// 
    /// </summary>
    public class XPathDataNavigable : IXPathDataNavigable, IXPathNavigable
    {
        private string _localName;
        /// <summary>
        /// Stays null until XPathAttributes is first read.
        /// </summary>
        private Hashtable _xpathAttributes;
        private IXPathDataNavigable _parent;
        private IXPathDataNavigableObject _firstChild;
        private IXPathDataNavigableObject _firstSibling;
        private IXPathDataNavigableObject _nextSibling;
        private IXPathDataNavigableObject _prevSibling;
        private XpathGenerateAttributes _generateAttributes;
		private IXPathDataNavigableObject _owner;

		/// <summary>
		/// 
		/// </summary>
        public XPathDataNavigable(IXPathDataNavigable parent)
        {
            // Until Initialize is called, LocalName is null, HasChildren is false and
            // GetFirstSibling returns this node.
            _parent = parent;
        }

		/// <summary>
		/// 
		/// </summary>
        public XPathDataNavigable(IXPathDataNavigableObject owner, string localName,
            IXPathDataNavigableObject parent, IXPathDataNavigableObject firstChild, IXPathDataNavigableObject firstSibling,
            IXPathDataNavigableObject nextSibling, IXPathDataNavigableObject prevSibling, XpathGenerateAttributes generateAttributes)
        {
            _parent = parent.Xml;

            Initialize(owner, localName, firstChild, firstSibling, nextSibling, prevSibling, generateAttributes);
        }

		/// <summary>
		/// 
		/// </summary>
        public void Initialize(IXPathDataNavigableObject owner, string localName,
            IXPathDataNavigableObject firstChild, IXPathDataNavigableObject firstSibling,
            IXPathDataNavigableObject nextSibling, IXPathDataNavigableObject prevSibling, XpathGenerateAttributes generateAttributes)
        {
			_owner = owner;
            _localName = localName;
            _firstChild = firstChild;
            _firstSibling = firstSibling;
            _nextSibling = nextSibling;
            _prevSibling = prevSibling;
            _generateAttributes = generateAttributes;
        }

		/// <summary>
		/// 
		/// </summary>
		public IXPathDataNavigableObject Owner { get { return this._owner; } }

		/// <summary>
		/// 
		/// </summary>
        protected Hashtable XPathAttributes
        {
            get {
				// The table is assigned before GenerateAttributes runs, so when that method reads
				// XPathAttributes it gets this same table instead of building another one.
				if ( _xpathAttributes == null ) {
					_xpathAttributes = new Hashtable();
					GenerateAttributes();
				}
            	return _xpathAttributes;
            }
        }
    
		/// <summary>
		/// 
		/// </summary>
        protected virtual void GenerateAttributes() { 
				// Without a delegate the table stays empty, so HasAttributes is false and lookups
				// return null or -1.
				if(_generateAttributes != null)
					_generateAttributes( XPathAttributes );
        }

		/// <summary>
		/// 
		/// </summary>
		public virtual string GetAttribute( string name )
		{
			if ( HasAttributes == false )
				return null;
			return (string)XPathAttributes[name];
		}


		/// <summary>
		/// 
		/// </summary>
		public virtual string GetAttribute( int index )
		{
			if ( HasAttributes == false )
				return null;
			
			int i=0;
			// Positions follow the Hashtable's enumeration order. This method, GetAttributeIndex
			// and GetAttributeName agree only while the table is not changed. An index past the
			// last key returns null.
			foreach ( string key in XPathAttributes.Keys )
			{
				// The post-increment compares before counting up, so the first key enumerated
				// matches index 0 and the third matches index 2.
				if ( i++ == index )
					return (string)XPathAttributes[key];
			}
			
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual int GetAttributeIndex( string name )
		{
			if ( HasAttributes == false )
				return -1;
			
			int i=0;
			foreach ( string key in XPathAttributes.Keys )
			{
				// Uses string equality, so "Id" and "id" are different attributes.
				if ( key == name )
					return i;
				i++;
			}
			
			return -1;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual string GetAttributeName( int index )
		{
			if ( HasAttributes == false )
				return null;
			
			int i=0;
			foreach ( string key in XPathAttributes.Keys )
			{
				if ( i++ == index )
					return key;
			}			
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual bool HasAttributes
		{
			get {
				return XPathAttributes.Count > 0;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual string LocalName
		{
			get {
				return _localName;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual string Value 
		{
			get {
				// Only a first child of Text type supplies the value. An element as first child,
				// or no child at all, gives null.
				IXPathDataNavigable child = GetFirstChild();
				if ( child != null && child.GetNodeType() == XPathNodeType.Text )
					return child.Value;
				return null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual bool HasChildren
		{
			get {
				return ( _firstChild != null );
			}
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual IXPathDataNavigable GetFirstSibling()
		{
			if ( _firstSibling != null )
				return _firstSibling.Xml;
			// When no first sibling was recorded, the node treats itself as the first of its
			// siblings.
			return this;
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual IXPathDataNavigable GetNextSibling()
		{
			if ( _nextSibling != null )
				return _nextSibling.Xml;
			return null;
		}
		
		/// <summary>
		/// 
		/// </summary>
        public virtual IXPathDataNavigable GetPreviousSibling()
		{
			if ( _prevSibling != null )
				return _prevSibling.Xml;
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual IXPathDataNavigable GetParent()
		{
			return _parent;
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual IXPathDataNavigable GetFirstChild()
		{
			if ( _firstChild != null )
				return _firstChild.Xml;
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual XPathNodeType GetNodeType()
		{
			// Every node of this class reports itself as an element. Other node types come only
			// from overrides.
			return XPathNodeType.Element;
		}

		/// <summary>
		/// 
		/// </summary>
        public virtual XPathNavigator CreateNavigator() 
		{
			// Each call returns a new navigator positioned on this node.
			return new XPathDataNavigator( this );
		}
    }
    #endregion //XPathDataNavigable
}
