/*
 * Extension methods find, test for and remove the containers in a node collection whose GetValue
 * result equals a given value, comparing with Equals on the stored value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MelbeNix
{
	public static class ContainerCollectionHelper
	{
		public static bool ContainsValue<T>(this NodeCollection<T> collection, object value)
			where T : ContainerBase
		{
			return collection.GetContainersByValue(value).Count() > 0;
		}

		public static IEnumerable<T> GetContainersByValue<T>(this NodeCollection<T> collection, object value)
			where T : ContainerBase
		{
			foreach (T c in collection)
			{
				object v = c.GetValue();
				// Containers holding null are skipped, so a search for null never matches.
				if (v != null && v.Equals(value))
					yield return c;
			}
		}

		public static void RemoveByValue<T>(this NodeCollection<T> collection, object value)
			where T : ContainerBase
		{
			foreach (T c in collection.GetContainersByValue(value).ToArray())
				collection.Remove(c);
		}
	}
}
