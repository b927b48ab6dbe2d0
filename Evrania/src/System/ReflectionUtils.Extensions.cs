namespace System
{
	/// <summary>
	/// This class provides extensions to the <a href="http://msdn.microsoft.com/en-us/library/system.type.aspx">System.Type</a> class.
	/// </summary>
	public static class TypeExtensions
	{
		/// <summary>
		/// Retrieves a custom attribute of a specified type that is applied to a specified member.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>A <see cref="TAttribute"/> value.</returns>
		public static TAttribute GetCustomAttribute<TAttribute>( this Type type )
			where TAttribute : Attribute
		{
			// Lives in the System namespace so it is in scope wherever System is imported. Passes
			// inherit false, so attributes declared only on base types are not found.
			return Evrania.Services.Common.ReflectionUtils.GetCustomAttribute<TAttribute>( type, false );
		}

		/// <summary>
		/// Retrieves a custom attribute of a specified type that is applied to a specified member,
		/// and optionally inspects the ancestors of that member.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="inherit">Specifies whether to search this member's inheritance chain to find the attributes.</param>
		/// <returns>A <see cref="TAttribute"/> value.</returns>
		public static TAttribute GetCustomAttribute< TAttribute >( this Type type, bool inherit )
			where TAttribute : Attribute
		{
			// A null type throws ArgumentNullException from ReflectionUtils.
			return Evrania.Services.Common.ReflectionUtils.GetCustomAttribute< TAttribute >( type, inherit );
		}
	}
}
