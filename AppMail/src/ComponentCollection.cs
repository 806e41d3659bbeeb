using System;
using System.Collections;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Provides address and address item collection.
	/// </summary>
	public class ComponentCollection : IEnumerable{

		private ContentLine   _owner;
		private ArrayList _items;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ComponentCollection() 
		{
			_items = new ArrayList();
		}

		/// <summary>
		/// Add item to collection.
		/// </summary>
		/// <param name="item">Item to add.</param>
		public void Add(CardNode item)
		{			
			// Parent links back to the collection so a later edit on the item can refresh the
			// owner line.
			item.Parent = this;
			_items.Add(item);
			NotifyOwner();			
		}

		/// <summary>
		/// Inserts item at specified position in collection.
		/// </summary>
		/// <param name="index">Index</param>
		/// <param name="item">Item to insert.</param>
		public void Insert(int index,CardNode item)
		{
			item.Parent = this;
			_items.Insert(index,item);			
			NotifyOwner();
		}

		/// <summary>
		/// Remove item at specified position in collection.
		/// </summary>
		/// <param name="index">Index of address item.</param>
		public void RemoveAt(int index)
		{
			Remove((CardNode)_items[index]);
		}

		/// <summary>
		/// Removes item from list.
		/// </summary>
		/// <param name="item">Item to remove.</param>
		public void Remove(CardNode item)
		{
			// The item is detached before removal, so later edits on it no longer update this
			// collection.
			item.Parent = null;
            _items.Remove(item);			
			NotifyOwner();
		}

		/// <summary>
		/// Removes all items from list.
		/// </summary>
		public void Clear()
		{
			foreach(CardNode item in _items){
				item.Parent = null;
			}
			_items.Clear();
			NotifyOwner();
		}

		/// <summary>
		/// Loads and parses addresses from address string.
		/// </summary>
		/// <param name="value">Address string which to parse.</param>
		public void ParseText(string value)
		{
			// Commas and colons inside quotes are ignored. An entry is a single address when no
			// colon comes before the next comma; otherwise it is a Setting that runs to the next
			// ';'.
			value = value.Trim();
			Tokenizer strm = new Tokenizer(value);
			while(strm.Remaining.Length > 0){
				int posA = StringUtil.IndexOfUnquoted(strm.Remaining,',');
				int posB = StringUtil.IndexOfUnquoted(strm.Remaining,':');
				//Single address
				if(posB == -1 || (posA < posB && posA != -1)){
					_items.Add(NamedAddress.Parse(strm.ReadUntil(',')));
				}
				//Setting
				else{
					_items.Add(Setting.Parse(strm.ReadUntil(';')));
					if(strm.Remaining.Length > 0){
						// Skips whatever follows the ';' up to the next comma, so the next entry
						// starts cleanly.
						strm.ReadUntil(',');
					}
				}				
			}
			// Parsed items are appended after existing ones; the collection is not cleared first.
			// Each item links back here, so a later edit on it refreshes the owner line.
			foreach(CardNode item in _items){
				item.Parent = this;
			}
			NotifyOwner();
		}		

		/// <summary>
		/// Gets all items in collection as string.
		/// </summary>
		/// <returns>Returns all items as string.</returns>
		public string ToText()
		{		
			// Items are joined with a separator, and no separator follows the last item; an empty
			// collection yields the base string.
			string retVal = StringTable.GetString3();
			for(int i=0;i<_items.Count;i++){
				if(_items[i] is NamedAddress){
					if(i == _items.Count-1){
						retVal += ((NamedAddress)_items[i]).FormattedAddress;
					}
					else{
						retVal = retVal + ((NamedAddress)_items[i]).FormattedAddress + StringTable.GetString413();
					}					
				}
				else if(_items[i] is Setting){
					if(i == _items.Count-1){
						retVal += ((Setting)_items[i]).Definition;
					}
					else{
						retVal = retVal + ((Setting)_items[i]).Definition + StringTable.GetString413();
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Does nothing when no owner line is attached.
		/// </summary>
		internal void NotifyOwner()
		{
			if(_owner != null){
				_owner.Value = ToText();
			}
		}

		#region IEnumerable

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Gets all addresses from collection.
		/// </summary>
		public NamedAddress[] Entries
		{
			// Flattens Setting items into their member addresses. A non-leaf item is assumed to be
			// a Setting whose values are all NamedAddress; anything else throws an
			// InvalidCastException.
			get{
				ArrayList mailboxes = new ArrayList();
				foreach(CardNode item in this){					
					if(item.IsLeaf){				
						mailboxes.Add((NamedAddress)item);
					}
					else{
						foreach(CardNode groupItem in ((Setting)item).Values){							
							mailboxes.Add((NamedAddress)groupItem);
						}
					}
				}
				NamedAddress[] retVal = new NamedAddress[mailboxes.Count];
                mailboxes.CopyTo(retVal);
				return retVal;
			}
		}

		/// <summary>
		/// Gets collection item count.
		/// </summary>
		public int Count
		{
			get{ return _items.Count; }
		}

		[System.Runtime.CompilerServices.IndexerName("Item")]
		public CardNode this[int index]{
			get{ return (CardNode)_items[index]; }
		}

		internal ContentLine Owner
		{
			get{ return _owner; }
			set{ _owner = value; }
		}

	}
}
