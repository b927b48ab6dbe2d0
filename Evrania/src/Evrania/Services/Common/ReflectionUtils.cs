using System;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using Evrania.Services.Common;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Helper utility class to work with reflection.
	/// </summary>
	public static class ReflectionUtils
	{
		/// <summary>
		/// Merges properties between two objects.
		/// </summary>
		/// <param name="masterObject">The master object.</param>
		/// <param name="sourceObject">The source object.</param>
		/// <param name="sourceNameToMasterName">The correspondents between names.</param>
		/// <param name="propertyToCopy">The properties to copy.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown whenever <paramref name="masterObject"/> is <c>null</c>.
		/// Thrown whenever <paramref name="sourceObject"/> is <c>null</c>.
		/// </exception>
		public static void Merge( object masterObject, object sourceObject,
			Dictionary< string, string > sourceNameToMasterName, params string[] propertyToCopy )
		{
			// Every readable public property of the source's runtime type is considered, one at a
			// time, so if a read or write fails, the properties copied before it stay set on the
			// master.
			if ( masterObject == null )
				throw new ArgumentNullException( "masterObject" );

			if ( sourceObject == null )
				throw new ArgumentNullException( "sourceObject" );

			Type sourceObjectType = sourceObject.GetType();
			Type objectType = masterObject.GetType();

			//
			// Enumerate over all properties of source object checking
			// whether it exists the same named property in master object
			//
			PropertyInfo[] propInfoArray = sourceObjectType.GetProperties();

			foreach ( PropertyInfo propInfo in propInfoArray )
			{
				if ( !propInfo.CanRead )
					continue; // can't read from source property

				// A null or empty list means copy everything; the listed names are source property
				// names, matched before the rename map is applied.
				if ( propertyToCopy != null && propertyToCopy.Length > 0
					&& !ArrayUtils.ContainsValue<string>( propertyToCopy, propInfo.Name ) )
				{
					continue; // property is not among those to be copied
				}

				string masterName;

				// The map is keyed by source name; a property without an entry goes to the master
				// property of the same name.
				if ( sourceNameToMasterName != null && sourceNameToMasterName.ContainsKey( propInfo.Name ) )
					masterName = sourceNameToMasterName[ propInfo.Name ];
				else
					masterName = propInfo.Name;

				// probe master object
				PropertyInfo masterPropInfo = objectType.GetProperty( masterName );
				// A missing or read-only master property is skipped silently, not reported.
				if ( masterPropInfo == null || !masterPropInfo.CanWrite )
					continue; // can't write to master property

				// get source object property value
				object sourceValue;

				try
				{
					sourceValue = propInfo.GetValue( sourceObject, null );
				}
				catch ( Exception ex )
				{
					throw new ApplicationException( "cannot read property [" + propInfo.Name + "] value", ex );
				}

				// Null source values are never copied, so the master keeps its current value for
				// them.
				if ( null == sourceValue )
					continue; // value null

				try
				{
					// update master property value
					masterPropInfo.SetValue( masterObject, sourceValue, null );
				}
				catch ( Exception ex )
				{
					// A type mismatch between the two properties surfaces here as the wrapped
					// inner exception.
					throw new ApplicationException( 
						"cannot set property [" + masterPropInfo.Name + "] value", ex );
				}
			}
		}

		/// <summary>
		/// Sets the property value.
		/// </summary>
		/// <param name="masterObject">The master object.</param>
		/// <param name="propertyName">The property name.</param>
		/// <param name="propertyValue">The property value.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown whenever <paramref name="masterObject"/> is <c>null</c>.
		/// Thrown whenever <paramref name="propertyName"/> is <c>null</c>.
		/// </exception>
		/// <exception cref="ApplicationException">
		///	Thrown whenever property with specified name does not exist.
		/// Thrown whenever property with specified name is not writable.
		/// </exception>
		public static void SetValue( object masterObject, string propertyName, object propertyValue )
		{
			if ( masterObject == null )
				throw new ArgumentNullException( "masterObject" );

			if ( propertyName == null )
				throw new ArgumentNullException( "propertyName" );

			Type type = masterObject.GetType();

			// Lookup is by exact, case-sensitive name among the public properties of the runtime
			// type.
			PropertyInfo propInfo = type.GetProperty( propertyName );
			if ( propInfo == null )
			{
				throw new ApplicationException(
					"property " + propertyName + " does not exist in object " + type.FullName );
			}

			// Checked up front so a read-only property gets its own message rather than a wrapped
			// reflection error.
			if ( !propInfo.CanWrite )
			{
				throw new ApplicationException(
					"property " + propertyName + " in object " + type.FullName + " is not writable" );
			}

			try
			{
				propInfo.SetValue( masterObject, propertyValue, null );
			}
			catch ( Exception ex )
			{
				throw new ApplicationException(
					"could not set property " + propertyName + " value to object " + type.FullName, ex );
			}
		}

		/// <summary>
		/// Gets the string representation of the specified object,
		/// that eqauls to the representation of all declared properties
		/// with non-zero getters (doesn't work with indexed properties).
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown whenever <paramref name="obj"/> is <c>null</c>.
		/// </exception>
		public static string ToString( object obj )
		{
			if ( obj == null )
				throw new ArgumentNullException( "obj" );

			StringBuilder builder = new StringBuilder();

			Type type = obj.GetType();
			PropertyInfo[] propInfos = type.GetProperties();

			foreach ( PropertyInfo propInfo in propInfos )
			{
				if ( !propInfo.CanRead )
					continue;

				// A throwing getter, or an indexed property (no index is passed), makes this throw
				// unwrapped, unlike in Merge.
				object propValue = propInfo.GetValue( obj, null );

				// The newline goes between entries only, e.g. "Id: [5]" then "Name: [(null)]" on
				// the next line, with none at the end.
				if ( builder.Length > 0 )
				{
					builder.AppendFormat( Environment.NewLine );
				}

				builder.Append( propInfo.Name );
				builder.Append( ": [" );
				builder.Append( propValue == null ? "(null)" : propValue.ToString() );
				builder.Append( "]" );
			}

			return builder.ToString();
		}

		/// <summary>
		/// Gets the custom attribute object associated with the specified member.
		/// </summary>
		public static TAttribute GetCustomAttribute< TAttribute >( Type type ) where TAttribute : Attribute
		{
			return GetCustomAttribute< TAttribute >( type, false );
		}

		/// <summary>
		/// Gets the custom attribute object associated with the specified member.
		/// </summary>
		public static TAttribute GetCustomAttribute< TAttribute >( Type type, bool inherit ) where TAttribute : Attribute
		{
			if ( type == null )
				throw new ArgumentNullException( "type" );

			// Attributes of a reflection-only assembly cannot be instantiated through
			// GetCustomAttributes, so they are rebuilt from their metadata.
			if ( type.Assembly.ReflectionOnly )
			{
				IEnumerable< CustomAttributeData > attributeDataList = CustomAttributeData.GetCustomAttributes( type );

				return GetCustomAttribute< TAttribute >( attributeDataList );
			}
			else
			{
				object[] attributes = type.GetCustomAttributes( typeof ( TAttribute ), inherit );

				// When several instances are applied, only the first one returned is used.
				if ( attributes != null && attributes.Length > 0 )
					return ( TAttribute ) attributes[ 0 ];
			}

			return null;
		}

		public static TAttribute GetCustomAttribute< TAttribute >( CustomAttributeData attributeData )
			where TAttribute : Attribute
		{
			Type attributeType = typeof ( TAttribute );
			// Compared by full name because a reflection-only type is a different Type object from
			// the loaded type of the same name.
			string typeName = attributeData.Constructor.DeclaringType.FullName;

			if ( typeName != attributeType.FullName )
			{
				throw new InvalidCastException(
					String.Format( "Unable to cast object of type '{0}' to type '{1}'", typeName, attributeType.FullName ) );
			}

			List< Type > constructorArgTypes = new List< Type >();
			List< object > constructorArgValues = new List< object >();

			foreach ( CustomAttributeTypedArgument taa in attributeData.ConstructorArguments )
			{
				// Argument types are resolved in the normal load context; throwOnError makes an
				// unloadable assembly fail here.
				constructorArgTypes.Add( Type.GetType( taa.ArgumentType.AssemblyQualifiedName, true ) );
				constructorArgValues.Add( taa.Value );
			}

			ConstructorInfo constructor = attributeType.GetConstructor( constructorArgTypes.ToArray() );
			object attribute = constructor.Invoke( constructorArgValues.ToArray() );

			// Named arguments are applied after the constructor runs, in the order attribute
			// syntax implies.
			foreach ( CustomAttributeNamedArgument nta in attributeData.NamedArguments )
			{
				CustomAttributeTypedArgument taa = nta.TypedValue;
				Type argumentType = Type.GetType( taa.ArgumentType.AssemblyQualifiedName, true );
				PropertyInfo property = attributeType.GetProperty( nta.MemberInfo.Name, argumentType );

				property.SetValue( attribute, nta.TypedValue.Value, null );
			}

			return ( TAttribute ) attribute;
		}

		public static TAttribute GetCustomAttribute< TAttribute >( IEnumerable< CustomAttributeData > attributes )
			where TAttribute : Attribute
		{
			foreach ( CustomAttributeData attributeData in attributes )
			{
				// Passing false means an attribute type that cannot be resolved is skipped rather
				// than throwing.
				if ( typeof ( TAttribute ) == Type.GetType(
					attributeData.Constructor.DeclaringType.AssemblyQualifiedName, false ) )
				{
					return GetCustomAttribute< TAttribute >( attributeData );
				}
			}

			return null;
		}
	}
}
