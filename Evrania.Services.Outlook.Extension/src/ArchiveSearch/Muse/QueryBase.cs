/*
 * Abstract base that stores a required IQuery editor for subclasses; the constructor rejects null,
 * so Editor is never null afterward.
 */
using System;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
	public abstract class QueryBase
	{
		protected QueryBase(IQuery editor)
		{
			if (editor == null)
			{
				throw new ArgumentNullException("editor");
			}

			Editor = editor;
		}

		protected IQuery Editor { get; private set; }
	}
}
