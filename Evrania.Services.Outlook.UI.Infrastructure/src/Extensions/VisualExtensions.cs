/*
 * Extension methods that search the WPF visual tree starting from a Visual. They search down for
 * the first child or every child of an exact type, and up for the nearest ancestor of a type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
	public static class VisualExtensions
	{
		public static T GetChildByType<T>(this Visual element) where T : Visual
		{
			if (element == null)
				return default(T);

			var children = element.GetChildren();

			if (children.Any())
			{
				// Checks direct children first and matches the exact type only, so subclasses of T
				// are not found.
				var child = children.FirstOrDefault(i => i.GetType() == typeof(T));

				if (child != null)
					return child as T;

				// Otherwise takes the first child whose subtree holds a match, then searches that
				// subtree again to return it.
				var foundchild = children.FirstOrDefault(i => i.GetChildByType<T>() != null);
				if (foundchild != null)
					return foundchild.GetChildByType<T>();
			}

			return default(T);
		}

		public static IEnumerable<Visual> GetChildren(this Visual element)
		{
			IList<Visual> children = new List<Visual>();
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
			{
				var chield = VisualTreeHelper.GetChild(element, i) as Visual;
				if (chield != null)
					children.Add(chield);
			}

			return children;
		}

		/// <summary>
		/// Deep search the visual object and gets all children of the requested type
		/// </summary>
		public static IEnumerable<T> GetChildrenByType<T>(this Visual parent) where T : Visual
		{
			if (parent == null)
				return null;

			var childrenByType = new List<T>();

			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i) as Visual;

				if (child != null)
				{
					// Exact type match only; a matching child's own descendants are not searched
					// further.
					if (child.GetType() == typeof(T))
						childrenByType.Add((T)child);
					else
					{
						var innerChildren = child.GetChildrenByType<T>();
						childrenByType.AddRange(innerChildren);
					}
				}
			}
			return childrenByType;
		}

		public static T GetParentByType<T>(this Visual element) where T : Visual
		{
			if (element == null)
				return default(T);

			var parent = VisualTreeHelper.GetParent(element) as Visual;

			if (parent != null)
				while (parent != null)
				{
					// Unlike the child searches, this also accepts subclasses of T through the is
					// check.
					if (parent.GetType() == typeof(T) || parent is T)
						return parent as T;

					// The recursive call returns the nearest matching ancestor or null, so the
					// loop ends on its next check.
					parent = parent.GetParentByType<T>();
				}

			return default(T);
		}
	}
}
