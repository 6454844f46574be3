using System;
using System.Collections.Generic;
using System.Reflection;

namespace NodeEditorFramework
{
	/// <summary>
	/// The connection types by name, from the ITypeDeclaration implementations among the loaded types.
	/// </summary>
	public static class ConnectionTypes
	{
		private static Dictionary<string, TypeData> types;

		/// <summary>
		/// The type data of the declaration of that name; an unknown name throws KeyNotFoundException.
		/// </summary>
		public static TypeData GetTypeData(string typeName)
		{
			if (types == null)
			{
				types = new Dictionary<string, TypeData>();
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] loaded;
					try
					{
						loaded = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						loaded = e.Types; // the types that did load, null for the others
					}
					foreach (Type type in loaded)
					{
						if (type != null && type.IsClass && !type.IsAbstract && typeof(ITypeDeclaration).IsAssignableFrom(type))
						{
							ITypeDeclaration declaration = (ITypeDeclaration)Activator.CreateInstance(type);
							types[declaration.name] = new TypeData(declaration);
						}
					}
				}
			}
			return types[typeName];
		}
	}
}
