namespace App.Mail
{
	/// <summary>
	/// Gets and sets abstract address item
	/// </summary>
	public abstract class CardNode
	{
		private bool m_IsMailbox;
		private object m_Owner;
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="isMailbox">Specifies if item is a single entry.</param>
		public CardNode(bool isMailbox)
		{
			m_IsMailbox = isMailbox;
		}

		/// <summary>
		/// Gets if this item is a single entry.
		/// </summary>
		public bool IsLeaf
		{
			get{ return m_IsMailbox;}
		}

		/// <summary>
		/// Holds the containing collection or value list, typed as object, so NamedAddress can
		/// route change notifications to either.
		/// </summary>
		internal object Parent
		{
			get{ return m_Owner; }
			set{ m_Owner = value; }
		}
	}
}
