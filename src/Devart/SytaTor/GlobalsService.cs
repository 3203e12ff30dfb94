/*
 * Keeps named values in a hashtable for the service's lifetime. The indexer stores any value under
 * a name and throws for an unknown name, while the existence check and the name list read the same
 * table. Persistence is not offered here, and Unload empties and releases the table.
 */
using System;
using System.Collections;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
using Devart.SytaTor;

namespace Devart.SytaTor {
	//-------------------------------------------------------------------------

	public class GlobalsService : IGlobalsService {

		private Hashtable FVariables;

		public GlobalsService()
			: base() {

			FVariables = new Hashtable();
		}

		/// <summary>
		/// Setting adds or overwrites the entry; getting an absent name throws ArgumentException,
		/// so callers unsure of a name should call GetVariableExists first.
		/// </summary>
		public object this[string variableName] {
			get {
				if (FVariables.ContainsKey(variableName))
					return FVariables[variableName];
				else
					throw new ArgumentException(string.Format("Variable {0} does not exist.", variableName));
			}
			set {
				FVariables[variableName] = value;
			}
		}

		public bool GetVariableExists(string variableName) {
			return FVariables.ContainsKey(variableName);
		}

		/// <summary>
		/// Names come out in the hashtable's own key order, not in the order they were set.
		/// </summary>
		public string[] GetVariableNames() {
			string[] result = new String[FVariables.Count];
			FVariables.Keys.CopyTo(result, 0);
			return result;
		}

		public virtual bool GetVariablePersists(string variableName) {
			return false;
		}

		/// <summary>
		/// Always throws here, so only a derived class can support persistence.
		/// </summary>
		public virtual void SetVariablePersists(string variableName, bool value) {
			throw new NotSupportedException();
		}

		public virtual void Unload() {
			if (FVariables != null) {
				FVariables.Clear();
				FVariables = null;
			}
		}
	}
}
