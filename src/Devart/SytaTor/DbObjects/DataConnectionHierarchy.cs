/*
 * Supplies the tree under one connection by asking the connection support for the objects under
 * each node, and opens the connection when the root is first expanded. Each object is wrapped in a
 * DbObjectNode. On refresh, an old and a new object count as the same when their type and full
 * name match, and the node is then given the new object. DbObjectNode decides the text, tooltip,
 * leaf state, icon and drag-and-drop data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor.DbObjects
{
	/// <summary>
	/// The database objects of one connection: databases, their tables and the tables' columns;
	/// with SchemaType DbSchema the tables of the connection's database are at the top.
	/// </summary>
	public class DataConnectionHierarchy : HierarchyBase
	{
		private IDataConnection connection;
		private SchemaType schemaType;

		public DataConnectionHierarchy(IDataConnection connection)
			: base(null, true)
		{
			this.connection = connection;
			// Starts from the connection's ShowAllObjects; DataConnection later changes it through
			// the SchemaType setter.
			schemaType = connection.ShowAllObjects ? SchemaType.Db : SchemaType.DbSchema;
		}

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connection.ConnectionSupport; }
		}

		public SchemaType SchemaType
		{
			get { return schemaType; }
			set { schemaType = value; }
		}

		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			if (nodeObject == null)
			{
				ConnectionSupport.Open();
				// In DbSchema mode with a database named, a Database object is built for that name
				// so that the root lists its children directly. An empty Database name falls
				// through to the full listing, queried with a null owner.
				if (schemaType == SchemaType.DbSchema && !string.IsNullOrEmpty(ConnectionSupport.Database))
					return ConnectionSupport.GetObjects(new DbObject("Database", ConnectionSupport.Database, null, ConnectionSupport));
			}
			else if (nodeObject is DbColumn)
				return new ArrayList();
			return ConnectionSupport.GetObjects((DbObject)nodeObject);
		}

		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			DbObjectNode node = new DbObjectNode((DbObject)nodeObject);
			node.ParentNode = parentNode;
			return node;
		}

		protected override bool IsSameObject(object newObject, object oldObject)
		{
			DbObject newDbObject = newObject as DbObject;
			DbObject oldDbObject = oldObject as DbObject;
			return newDbObject != null && oldDbObject != null && newDbObject.ObjectType == oldDbObject.ObjectType &&
				newDbObject.FullName == oldDbObject.FullName;
		}

		protected override void ChangeNodeObject(INode node, object newObject)
		{
			((DbObjectNode)node).SetObject((DbObject)newObject);
		}
	}

	/// <summary>
	/// Node of a database, table or column.
	/// </summary>
	public class DbObjectNode : HierarchyNode
	{
		public DbObjectNode(DbObject dbObject)
			: base(dbObject, GetIconId(dbObject))
		{
		}

		[Browsable(false)]
		public DbObject DbObject
		{
			get { return (DbObject)NodeObject; }
		}

		[Browsable(false)]
		public override string Text
		{
			get { return DbObject.Name; }
		}

		[Browsable(false)]
		public override string ToolTip
		{
			get
			{
				DbColumn column = DbObject as DbColumn;
				// A column shows its name and data type, for example "id int"; any other object
				// shows its quoted full name.
				return column == null ? DbObject.FullName : column.Name + " " + column.DataType;
			}
		}

		[Browsable(false)]
		public override bool IsAlwaysLeaf
		{
			get { return DbObject is DbColumn; }
		}

		public override object GetBrowseObject()
		{
			return DbObject;
		}

		public override IDataObject CreateDataObject()
		{
			// The dragged text is the plain name for a column and the quoted full name for
			// anything else. The object itself also travels under its own format, and a table
			// under a second one as well.
			DataObject data = new DataObject(DataFormats.Text, DbObject is DbColumn ? DbObject.Name : DbObject.FullName);
			data.SetData("CF_META_DATA_OBJECT", DbObject);
			if (DbObject is IDbTable)
				data.SetData("CF_META_DATA_TABLE", DbObject);
			return data;
		}

		internal void SetObject(DbObject dbObject)
		{
			NodeObject = dbObject;
		}

		private static int GetIconId(DbObject dbObject)
		{
			switch (dbObject.ObjectType)
			{
				case "Database":
					return 201;
				case "Table":
					return 202;
				default:
					return 203;
			}
		}
	}

	/// <summary>
	/// Node that groups the objects of one type, such as the tables of a database.
	/// </summary>
	public class DbCollectionNode : HierarchyNode
	{
		public DbCollectionNode(DbObjectCollection collection)
			: base(collection, 128)
		{
		}

		[Browsable(false)]
		public override string Text
		{
			get { return ((IContainerObject)NodeObject).Name; }
		}
	}
}
