/*
 * Typed wrapper over CollectionBase for SolvingParameter objects, with lookup by position or by
 * the name that ToString returns.
 */
using System;
using System.Collections;

namespace AlbeNex.LR.Core5 {
	internal class SolvingParameterCollection : CollectionBase {

		/// <summary>
		/// Remove, IndexOf and Contains compare by reference, because SolvingParameter does not
		/// override Equals, so a copy made with the copy constructor is not found.
		/// </summary>
		public void Remove(SolvingParameter sp) {
			List.Remove(sp);
		}

		public int IndexOf(SolvingParameter sp) {
			return List.IndexOf(sp);
		}

		public bool Contains(SolvingParameter sp) {
			return List.Contains(sp);
		}

		/// <summary>
		/// A linear search that returns the first parameter whose name matches, or null when none
		/// does.
		/// </summary>
		public SolvingParameter this[string name] {
			get {
				SolvingParameter sp = null;
				foreach (SolvingParameter spTmp in this) {
					if (spTmp.ToString() == name) {
						sp = spTmp;
						break;
					}
				}
				return sp;
			}
		}

		public SolvingParameter this[int index] {
			get {
				return (SolvingParameter)List[index];
			}
		}

		public SolvingParameter this[int index, string paramName] {
			get {
				return (SolvingParameter)List[index];
			}
		}

		public void Add(SolvingParameter param) {
			List.Add(param);
		}
	}
}
