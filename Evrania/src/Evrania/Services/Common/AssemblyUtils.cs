/*
 * Reflection helpers that test whether a file is a managed assembly, create the first type in an
 * assembly that implements an interface, and read an assembly-level attribute in either load
 * context.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace Evrania.Services.Common
{
	public static class AssemblyUtils
	{		
		public static bool IsDotNetAssembly(string asm)
		{
			if (String.IsNullOrEmpty(asm))
			{
				throw new ArgumentException("assembly file is not specified");
			}
			if (!File.Exists(asm))
			{
				throw new ArgumentException("assembly file is not found");
			}

			// A file that loads reflection-only counts as managed, and any load exception yields
			// false. A missing or unnamed file throws before this point.
			try
			{
				Assembly.ReflectionOnlyLoadFrom(asm);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static object CreateObjectWithInterface(Assembly asm, Type interfaceType, params object[] args)
		{
			string name = interfaceType.FullName;
			foreach (Type type in asm.GetTypes())
			{
				// Interfaces are matched by full name. The first match in GetTypes order is
				// created with the constructor that fits args.
				Type inter = type.GetInterface(name);
				if (inter != null)
				{
					return Activator.CreateInstance(type, args);
				}
			}
			return null;
		}

		public static TAttribute GetAssemblyAttribute<TAttribute>(Assembly asm) where TAttribute: Attribute
		{
			if (asm == null)
			{
				throw new ArgumentNullException("asm");
			}

			// Reflection-only assemblies cannot instantiate attributes, so their attribute data is
			// read instead.
			if (asm.ReflectionOnly)
			{
				IList<CustomAttributeData> attributes = CustomAttributeData.GetCustomAttributes(asm);
				return ReflectionUtils.GetCustomAttribute<TAttribute>(attributes);
			}
			else
			{
				object[] attributes = asm.GetCustomAttributes(typeof(TAttribute), false);
				if (attributes != null && attributes.Length > 0)
				{
					return (TAttribute)attributes[0];
				}
			}

			return null;
		}

	}
}
