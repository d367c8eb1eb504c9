/*
 * Maps Android resource names to integer ids and back by reflection over the generated
 * Resource.Layout, Resource.Id and Resource.Drawable classes, whose public static fields are named
 * after resources. Name lookups return 0 for empty or unknown names. Reverse lookups scan every
 * field and return the first name whose value matches, or null.
 */
using System.Reflection;

namespace PriveVel.Droid.Utils
{
	public class WkResourceHandler
	{
		public static int GetDialogId( string dialogName )
		{
			if( string.IsNullOrEmpty( dialogName ) )
				return 0;

			try
			{
				var rl = typeof( Resource.Layout );
				var layout = rl.GetField( dialogName );

				if( layout == default( FieldInfo ) )
					return 0;

				// These fields are static, so GetValue ignores the object passed, and passing the
				// FieldInfo itself works.
				var id = layout.GetValue( layout );
				return (int) id;
			}
			catch
			{
				// Unlike the other lookups, a failure here returns -1, so callers can tell an
				// error apart from an unknown name (0).
				return -1;
			}
		}

		public static int GetComponentId( string componentName )
		{
			if( string.IsNullOrEmpty( componentName ) )
				return 0;

			try
			{
				var ri = typeof( Resource.Id );
				var id = ri.GetField( componentName );

				if( id == default( FieldInfo ) )
					return 0;

				var value = id.GetValue( id );
				return (int) value;
			}
			catch
			{
				return 0;
			}
		}

		public static string GetComponentNameFromId( int id )
		{
			// Resource ids are positive, so 0 or less returns null without scanning.
			if (id <= 0)
				return null;
		
			try
			{
				var type = typeof( Resource.Id );
				var fields = type.GetFields();

				foreach( var field in fields )
				{
					// A value that is not an int throws on the cast, which ends the scan with
					// null.
					var value = field.GetValue( field );
					if( id == (int) value )
					{
						return field.Name;
					}
				}	
				return null;
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// Same lookup as GetComponentId, but over drawable names; a failure gives 0.
		/// </summary>
		public static int GetDrawableId( string componentName )
		{
			if( string.IsNullOrEmpty( componentName ) )
				return 0;

			try
			{
				var rl = typeof( Resource.Drawable );
				var drawable = rl.GetField( componentName );

				if( drawable == default( FieldInfo ) )
					return 0;

				var id = drawable.GetValue( drawable );
				return (int) id;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Reverse scan over drawable fields, with the same rules as GetComponentNameFromId.
		/// </summary>
		public static string GetDrawableNameFromId( int id )
		{
			if(id <= 0)
				return null;
		
			try
			{
				var type = typeof( Resource.Drawable );
				var fields = type.GetFields();

				foreach( var field in fields )
				{
					var value = field.GetValue( field );
					if(id == (int)value)
					{
						return field.Name;
					}
				}	
				return null;
			}
			catch
			{
				return null;
			}
		}	
	}
}
