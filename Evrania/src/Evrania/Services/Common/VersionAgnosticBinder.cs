using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Binds serialized types by the simple name of their assembly, so data written by another
	/// version of an assembly reads back with the version loaded now.
	/// </summary>
	public class VersionAgnosticBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			string simpleName = new AssemblyName(assemblyName).Name;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name == simpleName)
				{
					Type type = assembly.GetType(typeName, false);
					if (type != null)
						return type;
				}
			}
			return Type.GetType(typeName + ", " + simpleName);
		}
	}
}
