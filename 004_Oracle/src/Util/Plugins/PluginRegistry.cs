using System;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Util.Reflection;
using Org.Apache.Log4j;
using Array = System.Array;
using System.Reflection;
using File = Oracle.Determinations.Masquerade.IO.File;
using Assembly = System.Reflection.Assembly;

namespace Oracle.Util.Plugins
{
	/// <summary> <p>
	/// The Plugin Registry should be used to register any 
	/// <code>Plugin</code> factory implementations. Only
	/// register plugin factories that are expected to create plugin
	/// instances useful to the client project.
	/// </p>
	/// </summary>
	public sealed class PluginRegistry
	{
		/* Constants */
		private const System.String FACTORY_METHOD = "GetInstance";
		/// <summary>
		/// The file name is lower-cased before this suffix is compared, so "Plugin.DLL" also
		/// qualifies.
		/// </summary>
		private const System.String LIB_EXT = ".dll";
		/// <summary>
		/// One logger is shared by all registries.
		/// </summary>
		private static Logger log = Logger.GetLogger(typeof(PluginRegistry));

		//PLUGIN FACTORY LIST: // Retains order of registration
		private List factoryRegistry = new ArrayList();

		//PLUGIN FACTORY MAP:
		private Map factoryMap = new HashMap();

		/// <summary> Create a new plugin registry.  This class has no shared
		/// state with other threads, and will support concurrent
		/// use.
		/// </summary>
		public PluginRegistry()
		{
		}

		/// <summary> <p>Register a pluginFactories. The pluginFactories are loaded into
		/// the registry in the order they were registered.
		/// </p>
		/// <p>Plugin factories loaded using the same name are discarded. No
		/// warning will be received when attemtping to load a factory with a 
		/// duplicate identifier.
		/// </p>
		/// * 
		/// </summary>
		/// <param name="pluginFactories
		///">. An array of plugin factory instances
		/// </param>
		public void AddPlugins(Plugin[] pluginFactories)
		{
			// Factories are registered in array order. A later entry whose canonical name is
			// already registered is dropped with a warning, so the earlier one wins.
			for (int i = 0; i < pluginFactories.Length; i++)
			{
				AddPlugins(pluginFactories[i]);
			}
		}


		/// <summary> <p>Register a Plugin pluginFactory. The pluginFactory is loaded
		/// into the registry in the order it is has been registered.
		/// </p>
		/// <p>Plugin factories loaded using the same name are discarded. No
		/// warning will be received when attemtping to load a factory with a 
		/// duplicate identifier.
		/// </p>
		/// </summary>
		public void AddPlugins(Plugin factoryInstance)
		{
			RegisterFactory(factoryInstance);
		}

		/// <summary> Search the specified directory for plugin factories.
		/// 
		/// </summary>
		public void AddPluginsFromDir(System.String dir)
		{
			File dirImpl = null;
			dirImpl = new File(dir);

			// A missing path and a path that names a plain file are both rejected with
			// IllegalArgumentException.
			if (dirImpl != null && dirImpl.Exists() && dirImpl.IsDirectory())
			{
				RegisterFactories(dirImpl);
			}
			else
			{
				throw new IllegalArgumentException("can not resolve path: " + dir);
			}
		}

		/// <summary> <p>Register an array of Plugin implementation classes.
		/// 
		/// </p>
		/// <p>
		/// <em>Warning</em> Loading classes in this manner bypasses the factory
		/// pattern recommended by the Oracle Client API.
		/// </p>
		/// * 
		/// </summary>
		/// <param name="pluginClasses
		///">
		/// </param>
		public void AddPlugins(System.Type[] pluginClasses)
		{
			for (int i = 0; i < pluginClasses.Length; i++)
			{
				// Types are checked one at a time. If a type does not implement Plugin, the call
				// throws, but the types before it stay registered.
				AddPlugins(pluginClasses[i]);
			}
		}

		/// <summary> <p> Register a class that implements the Plugin interface.  </p>
		/// <p>
		/// <em><strong>WARNING: </strong></em> The pluginClass will be
		/// instantiated using its default contructor, bypassing the
		/// Factory Pattern recommended by the Oracle Client API.
		/// </p>
		/// 
		/// </summary>
		public void AddPlugins(System.Type pluginClass)
		{
			// The directory scan only logs a type that does not implement Plugin. A type passed in
			// directly must implement it, or the call throws.
			if (!typeof(Plugin).IsAssignableFrom(pluginClass))
			{
				throw new IllegalArgumentException("class does not implement the plugin interface.");
			}

			// This takes the same default-constructor path as types found in libraries, so a
			// constructor failure is logged rather than thrown.
			RegisterFactory(pluginClass);
		}

		/// <summary> <p>Return a List of Plugin instances that are an instance of the specified
		/// plugin name or one of its descendants
		/// </p> 
		/// </summary>
		public List InstantiatePlugins(System.Type pluginInterface, RegisterArgs args)
		{
			// Both checks run before any factory is touched. An invalid argument therefore invokes
			// no factory.
			if (!pluginInterface.IsInterface)
			{
				throw new IllegalArgumentException(pluginInterface.ToString() + " is not an Interface.");
			}

			if (!typeof(Plugin).IsAssignableFrom(pluginInterface))
			{
				throw new IllegalArgumentException(pluginInterface.ToString() + " is not a descendant of " + typeof(Plugin).ToString() + ".");
			}

			List pluginList = new ArrayList();

			// Factories are tried in registration order, so the returned list follows that order.
			Iterator iter = factoryRegistry.Iterator();

			while (iter.HasNext())
			{
				System.Object factoryInstance = iter.Next();
				ClassWrapper factoryInstanceWrapper = new ClassWrapper(factoryInstance);


				// A factory whose own type does not implement the requested interface is skipped
				// without logging.
				if (pluginInterface.IsAssignableFrom(factoryInstance.GetType()))
				{
					try
					{
						// GetInstance receives the RegisterArgs as its only argument. A null
						// result is dropped silently, and any exception is logged so one failing
						// factory never stops the rest.
						System.Object plugin = factoryInstanceWrapper.InvokeMethod(factoryInstance, FACTORY_METHOD, pluginInterface, new System.Object[] { args }, false);
						if (plugin != null)
						{
							pluginList.Add(plugin);
							log.Info("Successfully created instance of plugin: " + factoryInstanceWrapper.GetCanonicalName());
						}
					}
					catch (System.Exception e)
					{
						log.Error("Failed to instantiate a plugin from factory instance for class '" + factoryInstanceWrapper.GetCanonicalName() + "'. Reason:" + e.Message, e);
					}
				}
			}

			return pluginList;
		}

		/// <summary> <p>Reads .dll files in the directory and passes each of possibly
		/// many plugin factories to the registerFactory(File lib) method, in order.
		/// </p>
		/// * 
		/// </summary>
		private void RegisterFactories(File dir)
		{
			// Only direct children are examined; subdirectories are not searched. The order
			// ListFiles returns decides which of two factories with the same canonical name is
			// kept.
			File[] contents = dir.ListFiles();

			foreach(File file in contents)
			{
				if (file.IsFile() && file.GetName().ToLower().EndsWith(LIB_EXT))
				{
					ProcessLib(file);
				}
			}
		}

		/// <summary> <p> Loads the library and tries to register each of its exported types
		/// as a plugin factory.</p>
		/// * 
		/// </summary>
		private void ProcessLib(File libFile)
		{
			try
			{
				// If a library cannot be loaded or its types cannot be listed, a warning is logged
				// and the remaining files are still processed.
				Assembly asm = Assembly.LoadFrom(libFile.GetAbsolutePath());
				log.Info("Searching '" + libFile.GetAbsolutePath() + "' for plugins to load.");

				// Every exported type is tried. Types that are not plugins only produce an info
				// log.
				foreach(System.Type type in asm.GetExportedTypes())
				{
					RegisterFactory(type);
				}
			}
			catch (System.Exception e)
			{
				log.Warn("Error reading file or resource '" + libFile.GetAbsolutePath() + "'.", e);
			}
		}

		/// <summary> <p> Attempts to instantiate the classname given and will then add it to the
		/// list of plugin factories. The class name will be instantiated with
		/// its default constructor, bypassing the recommended factory methods.
		/// </p>
		/// * 
		/// </summary>
		private void RegisterFactory(System.Type cls)
		{
			ClassWrapper wrapper = new ClassWrapper(cls);

			try
			{
				if (typeof(Plugin).IsAssignableFrom(cls))
				{
					// A type for which IsNullaryConstructable is false falls through to the info
					// log below and is not registered.
					if (wrapper.IsNullaryConstructable())
					{
						try
						{
							Plugin plugin = (Plugin) wrapper.CreateInstance();
							RegisterFactory(plugin);
							// Both return statements keep the "not a plugin" message from also
							// being logged after a success or a failure.
							return;
						}
						catch (System.Exception e)
						{
							log.Error("Plugin Factory '" + wrapper.GetCanonicalName() + "' can not be instantiated. Reason: " + e.Message, e);
							return;
						}
					}
					log.Info("Assuming class '" + wrapper.GetCanonicalName() + "' is not a plugin because it does not implement a public constructor that takes no parameters");
				}
				else
				{
					log.Info("Assuming class '" + wrapper.GetCanonicalName() + "' is not a plugin because it does does not implement the Plugin interface.");
				}
			}
			catch (System.Exception e)
			{
				log.Warn("Error inspecting class '" + wrapper.GetCanonicalName() + ": " + e.Message, e);
			}
		}

		/// <summary> Ignores Factory request if its name already exists in plugin registry.
		/// 
		/// * </summary>
		/// <param name="factory
		///">
		/// </param>
		private void RegisterFactory(Plugin factory)
		{
			ClassWrapper wrapper = new ClassWrapper(factory);

			// Factories are keyed by canonical class name, so a second instance of the same class
			// is ignored even if configured differently.
			if (!factoryMap.ContainsKey(wrapper.GetCanonicalName()))
			{
				// The list and the map are updated together. The list keeps registration order,
				// and the map only guards against duplicates.
				factoryRegistry.Add(factory);
				factoryMap.Put(wrapper.GetCanonicalName(), factory);

				log.Info("Successfully created plugin factory: " + wrapper.GetCanonicalName());
			}
			else
			{
				log.Warn("Factory registry already contains '" + wrapper.GetCanonicalName() + "'");
			}
		}

		/// <summary> <p>Returns the list of factories successfully registered with the PluginRegistry.</p>
		/// * 
		/// </summary>
		/// <returns>List of registered plugin factories
		/// </returns>
		internal List GetFactoryRegistry()
		{
			// This is the live list, not a copy, so changes made through it alter the registry.
			return factoryRegistry;
		}
	}
}
