/*
 * Java-style resource bundle backed by a .NET ResourceManager and a fixed Locale, whose Culture is
 * passed on every lookup. The GetBundle factories build the manager either from resource files or
 * from an assembly, and report any failure as MissingResourceException.
 */
using System;
using System.Resources;


namespace Oracle.Determinations.Masquerade.Util
{
	public class ResourceBundle 
	{
		private  readonly ResourceManager m_Resources;
		private  readonly Locale m_Locale;
	
		public ResourceBundle(ResourceManager resources, Locale locale) 
		{
			m_Resources = resources;
			m_Locale = locale;
		}
	

		private static ResourceManager GetResourceManager(String baseName) {
			// Uses an empty resource directory and the default ResourceSet type.
			return ResourceManager.CreateFileBasedResourceManager(baseName, "", null);

		}

		public static ResourceBundle GetBundle(String baseName) 
		{
			try
			{
					// The default locale is taken once here and kept for every later lookup.
					Locale locale = Locale.GetDefault();
					ResourceManager resources = GetResourceManager(baseName);

				return new ResourceBundle(resources, locale);
			}
			catch (Exception e)
			{
				throw new MissingResourceException(e.Message, e);
			}
		}
	
		public static ResourceBundle GetBundle(String baseName, Locale locale) 
		{
			try
			{
				ResourceManager resources = GetResourceManager(baseName);
				return new ResourceBundle(resources, locale);
			}
			catch (Exception e)
			{
				throw new MissingResourceException(e.Message, e);
			}
		}
	
		public static ResourceBundle GetBundle(String baseName, Locale locale, System.Reflection.Assembly assembly)
		{
			try
			{
				ResourceManager resources = new ResourceManager(baseName, assembly);
				return new ResourceBundle(resources, locale);
			}
			catch (Exception e)
			{
				throw new MissingResourceException(e.Message, e);
			}
		}
	
		
		public String GetString(String key) 
		{
			try
			{
				// ResourceManager returns null for an absent key rather than throwing, so only a
				// missing resource set becomes MissingResourceException.
				return m_Resources.GetString(key, m_Locale.Culture);
			}
			catch (MissingManifestResourceException e)
			{
				throw new MissingResourceException(e.Message, e);
			}
		}
	
		public Object GetObject(String key) 
		{
			try
			{
				return  m_Resources.GetObject(key, m_Locale.Culture);
			}
			catch (MissingManifestResourceException e)
			{
				throw new MissingResourceException(e.Message, e);
			}
		}
	
		///<summary>
		///Gets a container of keys.
		///</summary>
		///<returns>Container of keys</returns>
		public Enumeration GetKeys()
		{
			var keysAsStrings = new System.Collections.ArrayList();
			// Requests the set for the culture, loading it if needed and falling back to parent
			// cultures; the keys come from that one set only.
			var entries = m_Resources.GetResourceSet(m_Locale.Culture, true, true).GetEnumerator();
			while (entries.MoveNext())
			{
				var key = entries.Key.ToString();
				keysAsStrings.Add(key);
			}
			// Keys are converted to strings and returned in the set's enumeration order.
			return new VectorEnumeration(keysAsStrings);
		}

		public Locale GetLocale() 
		{
			return m_Locale; 
		}
	
		public override String ToString() 
		{
			return m_Resources.ToString();
		}
	}
}
