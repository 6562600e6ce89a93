using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Util;
using Oracle.Determinations.Engine.Exceptions;

namespace Oracle.Determinations.Engine.Local
{
	using RBAttr = Oracle.Determinations.Masqueradex.Xml.Stream.Events.RBAttr;

	
	/// <summary> This class contains the engine custom configuration information. It provides methods for accessing and
	/// managing the custom handlers and referenced JARs.
	/// 
	/// This class is constructed with the name of the custom configuration file for the rulebase. By default, this is the
	/// rulebase name + "-config.xml".  The custom configuration file will be either external or internal to the rulebase
	/// (depending upon the origin of the rulebase).  This custom configuration file is loaded by the engine automatically
	/// after the user supplied configuration has been processed. To create a custom configuration file with the correct
	/// syntax, create a custom engine object and call SaveConfig with the file name to save.
	/// 
	/// All methods for constructing configuration objects will throw either an IllegalArgumentException or a
	/// RulebaseExtensionException if error conditions occur.
	/// 
	/// </summary>
	public class EngineConfiguration
	{
		public const string CONFIG_FILE_EXT = "-config.xml";
		
		protected internal const string PLATFORM_ATTRIBUTE = "platform";
		protected internal const string CLASS_NAME_ATTRIBUTE = "class";
		protected internal const string LIBRARY_PATH_ATTRIBUTE = "library-path";
		protected internal const int BUFFER_SIZE = 8192;
		
		
		private FilesContainer m_Container;
		private readonly PlatformClassLoader m_Loader;
		/// <summary>
		/// Indexed by the ConfigComponent code. Only entries whose platform attribute matches the
		/// current platform are stored.
		/// </summary>
		protected internal HashMap[] m_Configuration = new HashMap[4];
		
		
		private EngineConfiguration(FilesContainer container, string configFileName, PlatformClassLoader loader)
		{
			m_Container = container;
			m_Loader = loader;
			LoadConfig(configFileName);
		}
		
		/// <summary>
		/// Returns null when the rulebase has no "&lt;name&gt;-config.xml", so callers must handle
		/// a missing configuration.
		/// </summary>
		public static EngineConfiguration GetEngineConfiguration(FilesContainer container, string rulebaseBaseName, PlatformClassLoader loader)
		{
			string configFile = rulebaseBaseName + CONFIG_FILE_EXT;
			return container.HasFile(configFile) ? new EngineConfiguration(container, configFile, loader) : null;
		}
		
		private void LoadConfig(string configFile)
		{
			
			XMLEventReader reader = null;
			BufferedInputStream input = null;
			
			System.String curPlatform = ConfigPlatform.ToString(ConfigPlatform.DOT_NET);
			
			try
			{
				input = new BufferedInputStream(m_Container.GetFile(configFile), BUFFER_SIZE);
				
				XMLInputFactory xmlInFactory = XMLInputFactory.NewInstance();
				// prevent XXE
				xmlInFactory.SetProperty("javax.xml.stream.isSupportingExternalEntities", Oracle.Determinations.Masquerade.Lang.Boolean.FALSE);
				reader = xmlInFactory.CreateXMLEventReader(input);
				
				XMLEvent xmlEvent = reader.Peek();
				
				if (xmlEvent.IsStartDocument())
					reader.NextEvent();
				
				while (reader.HasNext())
				{
					xmlEvent = reader.NextEvent();
					
					if (xmlEvent.IsStartElement())
					{
						StartElement element = xmlEvent.AsStartElement();
						
						System.String componentTAG = element.GetName().GetLocalPart();
						
						// Check to see if we know this component
						if (ConfigComponent.ToString(ConfigComponent.CUSTOM_FUNCTION).Equals(componentTAG) || ConfigComponent.ToString(ConfigComponent.FORMATTER).Equals(componentTAG) || ConfigComponent.ToString(ConfigComponent.INFERENCING_LISTENER).Equals(componentTAG))
						{
							
							System.String platform = null;
							HashMap platformConfig = new HashMap();
							
							// Retrieve the attributes defining this component
							Iterator attrs = element.GetAttributes();
							RBAttr attr;
							while (attrs.HasNext())
							{
								attr = (RBAttr) attrs.Next();
								if (JavaString.EqualsIgnoreCase(attr.GetName().GetLocalPart(), PLATFORM_ATTRIBUTE))
									platform = attr.GetValue().ToLower();
								else
								// These are all special built in attributes that we know about, we just
								// remove them from the component map
									platformConfig.Put(attr.GetName().GetLocalPart().ToLower(), attr.GetValue());
							}
							
							// Platform attribute is required
							if (platform == null)
								throw new IllegalArgumentException("No platform attribute specified for configuration component: " + componentTAG);
							
							// Save off the component
							sbyte component = ConfigComponent.FromString(componentTAG);
							// Components for other platforms are checked for a platform attribute
							// but otherwise dropped. A later matching element replaces an earlier
							// one.
							if (JavaString.EqualsIgnoreCase(platform, curPlatform))
							{
								m_Configuration[component] = platformConfig;
								
								// The library is loaded once while reading the file, before any
								// component is created, so classes from it can be found later.
								if (platformConfig.Get(LIBRARY_PATH_ATTRIBUTE) != null && ((System.String) platformConfig.Get(LIBRARY_PATH_ATTRIBUTE)).Length > 0)
								{
									System.String library = (System.String) platformConfig.Get(LIBRARY_PATH_ATTRIBUTE);
									if (!m_Container.HasFile(library))
										throw new RulebaseLoadException("Library file does not exist: " + library);
									
									try
									{
										m_Loader.AddLibrary(m_Container, library);
									}
									catch (System.Exception)
									{
										// The original exception is not kept here; only the
										// library name is reported.
										throw new RulebaseLoadException("Error loading Libaray file: " + library);
									}
								}
							}
						}
					}
				}
			}
			catch (XMLStreamException e)
			{
				throw new RulebaseLoadException("Error loading configuration file: " + configFile, e);
			}
			finally
			{
				// Errors while closing are swallowed so they cannot hide an exception already
				// thrown.
				try
				{
					if (input != null)
					{
						input.Close();
					}
					if (reader != null)
					{
						reader.Close();
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
		
		/// <summary> This method returns the custom function handler object constructed using the handler component of the custom
		/// configruation file.
		/// 
		/// </summary>
		/// <returns> CustomFunctionHandler-defined object for this linked rulebase
		/// </returns>
		public virtual CustomFunctionHandler GetCustomFunction()
		{
			System.Object handler = GetCustomComponent(ConfigComponent.CUSTOM_FUNCTION);
			if (handler != null)
			{
				if (handler is CustomFunctionHandler)
				{
					return (CustomFunctionHandler) handler;
				}
				else
				{
					System.String expected = typeof (CustomFunctionHandler).ToString();
					throw new RulebaseExtensionException("The specified custom function handler " + handler.GetType().ToString() + " does not implement " + expected);
				}
			}
			else
			{
				return null;
			}
		}
		
		/// <summary> This method returns the formatter object constructed using the formatting component of the custom
		/// configruation file.
		/// 
		/// </summary>
		/// <returns> Formatter-defined object for this linked rulebase
		/// </returns>
		public virtual Formatter GetFormatter()
		{
			System.Object formatter = GetCustomComponent(ConfigComponent.FORMATTER);
			if (formatter != null)
			{
				if (formatter is Formatter)
				{
					return (Formatter) formatter;
				}
				else
				{
					System.String expected = typeof (Formatter).ToString();
					throw new RulebaseExtensionException("The specified formatter " + formatter.GetType().ToString() + " does not implement " + expected);
				}
			}
			else
			{
				return null;
			}
		}
		
		/// <summary> This method returns the inferencing listener object constructed using the inferencing listener component of the custom
		/// configruation file.
		/// 
		/// </summary>
		/// <returns> InferencingListener-defined object for this linked rulebase
		/// </returns>
		public virtual InferencingListener GetInferencingListener()
		{
			System.Object listener = GetCustomComponent(ConfigComponent.INFERENCING_LISTENER);
			if (listener != null)
			{
				if (listener is InferencingListener)
				{
					return (InferencingListener) listener;
				}
				else
				{
					throw new RulebaseExtensionException("The inferencing listener " + listener.GetType().ToString() + " does not implement " + typeof (InferencingListener).ToString());
				}
			}
			else
			{
				return null;
			}
		}
		
		/// <summary> Retrieves the specified custom component from the configuration and constructs a new instance of the
		/// handler using the stored class.
		/// 
		/// </summary>
		/// <param name="component"> -- either HANDLER or FORMAT depending
		/// upon the type of component desired from the configuration file.
		/// </param>
		/// <returns> New instance of a component defined by the custom configuration file
		/// </returns>
		public virtual System.Object GetCustomComponent(sbyte component)
		{
			
			HashMap handler = m_Configuration[component];
			
			if (handler != null)
			{
			
				System.String className = (System.String) handler.Get(CLASS_NAME_ATTRIBUTE);
				
				// In versions prior to 4.0.1, classpath was the attribute!
				if (className == null)
				{
					// Older configuration files used the "classpath" attribute, which is still
					// accepted as the class name.
					className = (System.String) handler.Get("classpath");
				}
				if (className == null)
					throw new IllegalArgumentException("Class must be specified for component: " + ConfigComponent.ToString(component));
				
				// The loader is active only while the instance is created, and Deactivate runs
				// even if creation fails.
				m_Loader.Activate();
				try
				{
					return m_Loader.NewInstance(className);
				}
				catch (System.Exception e)
				{
					throw new RulebaseExtensionException("Error attempting to create instance of '" + className + "'", e);
				}
				finally
				{
					m_Loader.Deactivate();
				}
			}
			else
			{
				return null;
			}
		}
	}
}
