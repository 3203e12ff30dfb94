using System;
using System.Collections;
using System.ComponentModel;

namespace Devart.SytaTor.DbObjects
{
	/// <summary>
	/// How the objects of a connection are arranged: Db shows the databases at the top,
	/// DbSchema only the objects of the current database.
	/// </summary>
	public enum SchemaType
	{
		Db,
		DbSchema,
		DatabaseDbSchema
	}

	/// <summary>
	/// A database object: a database ("Database"), a table ("Table") or a column ("Column").
	/// Owner is the database of a table, the table of a column.
	/// </summary>
	public class DbObject : IDbObject, IComparable
	{
		private string name;
		private string objectType;
		private DbObject ownerObject;
		private IDataConnectionSupport connectionSupport;

		public DbObject(string objectType, string name, DbObject ownerObject, IDataConnectionSupport connectionSupport)
		{
			this.objectType = objectType;
			this.name = name;
			this.ownerObject = ownerObject;
			this.connectionSupport = connectionSupport;
		}

		[Browsable(true)]
		public string Name
		{
			get { return name; }
		}

		[Browsable(true)]
		public string ObjectType
		{
			get { return objectType; }
		}

		[Browsable(false)]
		public DbObject OwnerObject
		{
			get { return ownerObject; }
		}

		[Browsable(true)]
		public string Owner
		{
			// Only the name of the direct owner is given, and null for a top-level object.
			get { return ownerObject == null ? null : ownerObject.Name; }
		}

		[Browsable(false)]
		public string FullName
		{
			// Example: column a of table t in database d gives `d`.`t`.`a`.
			get { return ownerObject == null ? Quote(name) : ownerObject.FullName + "." + Quote(name); }
		}

		[Browsable(false)]
		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
		}

		public string GetPath(SchemaType schemaType)
		{
			if (ownerObject == null)
				return schemaType == SchemaType.DbSchema ? string.Empty : name;
			string ownerPath = ownerObject.GetPath(schemaType);
			return ownerPath.Length == 0 ? name : ownerPath + '\u0001' + name;
		}

		public string GetPath()
		{
			return GetPath(SchemaType.Db);
		}

		public int CompareTo(object obj)
		{
			DbObject other = obj as DbObject;
			// Objects are ordered ordinally by quoted full name, and anything that is not a
			// DbObject sorts before this one.
			return other == null ? 1 : string.Compare(FullName, other.FullName, StringComparison.Ordinal);
		}

		public override string ToString()
		{
			return name;
		}

		private static string Quote(string identifier)
		{
			// Backticks inside the name are doubled, so a`b becomes `a``b`.
			return "`" + identifier.Replace("`", "``") + "`";
		}
	}

	public class DbTable : DbObject, IDbTable
	{
		public DbTable(string name, DbObject database, IDataConnectionSupport connectionSupport)
			: base("Table", name, database, connectionSupport)
		{
		}

		[Browsable(false)]
		public IList Columns
		{
			// The columns are not cached; each read asks the connection support again.
			get { return ConnectionSupport.GetObjects(this); }
		}
	}

	/// <summary>
	/// What kind of values a column holds.
	/// </summary>
	public class DbDataType
	{
		private string name;
		private Type type;

		public DbDataType(string name, Type type)
		{
			this.name = name;
			this.type = type;
		}

		public bool IsInteger
		{
			// Only the eight built-in integer types count as integers, so char and bool do not.
			get { return type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong); }
		}

		public bool IsFloat
		{
			get { return type == typeof(float) || type == typeof(double) || type == typeof(decimal); }
		}

		public bool IsDateTime
		{
			get { return type == typeof(DateTime); }
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class DbColumn : DbObject
	{
		private DbDataType dataType;

		public DbColumn(string name, DbDataType dataType, DbObject table, IDataConnectionSupport connectionSupport)
			: base("Column", name, table, connectionSupport)
		{
			this.dataType = dataType;
		}

		[Browsable(true)]
		public DbDataType DataType
		{
			get { return dataType; }
		}
	}

	public class DbTrigger : DbObject
	{
		public DbTrigger(string name, DbObject table, IDataConnectionSupport connectionSupport)
			: base("Trigger", name, table, connectionSupport)
		{
		}

		public string GetAlternativePath(SchemaType schemaType)
		{
			// The path skips the table and uses the table's owner, giving the database path
			// followed by the trigger name. With no table or no database, the path is just the
			// name.
			string databasePath = OwnerObject == null || OwnerObject.OwnerObject == null ? string.Empty : OwnerObject.OwnerObject.GetPath(schemaType);
			return databasePath.Length == 0 ? Name : databasePath + '\u0001' + Name;
		}
	}

	/// <summary>
	/// An object that another depends on; DbObject is the object meant.
	/// </summary>
	public class DbDependency : DbObject
	{
		private DbObject dbObject;

		public DbDependency(DbObject dbObject)
			: base("Dependency", dbObject.Name, dbObject.OwnerObject, dbObject.ConnectionSupport)
		{
			this.dbObject = dbObject;
		}

		public DbObject DbObject
		{
			get { return dbObject; }
		}
	}

	public interface IContainerObject
	{
		string Name { get; }
	}

	public interface IDbObjectCollection
	{
		DbObject OwnerObject { get; }
		string ItemType { get; }
	}

	/// <summary>
	/// The objects of one type that belong to an owner, such as the tables of a database.
	/// </summary>
	public class DbObjectCollection : ArrayList, IDbObjectCollection, IContainerObject
	{
		private DbObject ownerObject;
		private string itemType;
		private string name;

		public DbObjectCollection(string name, string itemType, DbObject ownerObject)
		{
			this.name = name;
			this.itemType = itemType;
			this.ownerObject = ownerObject;
		}

		public DbObject OwnerObject
		{
			get { return ownerObject; }
		}

		public string ItemType
		{
			get { return itemType; }
		}

		public string Name
		{
			get { return name; }
		}
	}
}
