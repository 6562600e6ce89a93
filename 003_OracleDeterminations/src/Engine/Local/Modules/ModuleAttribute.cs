using System;
using Arrays = Oracle.Determinations.Masquerade.Util.Arrays;
using Map = Oracle.Determinations.Masquerade.Util.Map;
using Collection = Oracle.Determinations.Masquerade.Util.Collection;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;
using Set = Oracle.Determinations.Masquerade.Util.Set;
using HashMap = Oracle.Determinations.Masquerade.Util.HashMap;
using JavaString = Oracle.Determinations.Masquerade.Lang.JavaString;
using RulebaseLoadException = Oracle.Determinations.Engine.Exceptions.RulebaseLoadException;
using XmlNode = Oracle.Determinations.Util.Xml.Dom.XmlNode;
using XmlElement = Oracle.Determinations.Util.Xml.Dom.XmlElement;

namespace Oracle.Determinations.Engine.Local.Modules
{
    /// <summary>Representation of an attribute in a module. This class will compile all of the relevant xml 
    /// into model objects.  </summary>
	internal sealed class ModuleAttribute
	{
        private System.String name;

        private sbyte type;

        private bool imported;

		private bool exported;

        /// <seealso cref="ExplicitAttribute.m_GenderAttribute">
        /// </seealso>
        private System.String genderAttr;

	    private readonly Module module;

        private readonly ModuleEntity ent;

        private VirtualModelAttribute modelAttribute;

        private XmlElement coreXml;

        private XmlElement metadataXml;
		
		/// <summary> map of locale to sentence template xml element </summary>
		private Map stxtDef = new HashMap();

        /// <summary> Instantiates a new module attribute.</summary>
        /// <param name="attrXml">xml as defined in determination-language
        /// </param>
        /// <param name="ent">parent entity
        /// </param>
        internal ModuleAttribute(XmlElement attrXml, ModuleEntity ent) 
        {
            this.module = ent.GetModule();
            this.ent = ent;
            coreXml = attrXml;
            // Module and entity are set first because load errors name them in their messages.
            Load(attrXml);
        }


		public System.String GetName()
		{
			return name;
		}

		public sbyte GetDataType()
		{
			return type;
		}

		public bool IsImported()
		{
			return imported;
		}

		public Oracle.Determinations.Masquerade.Util.Map GetAllStxts()
		{
			return stxtDef;
		}

		public XmlElement GetStxt(System.String locale)
		{
			return (XmlElement) stxtDef.Get(locale);
		}

		public XmlElement GetCoreXml()
		{
			return coreXml;
		}

		public XmlElement GetMetadataXml()
		{
			return metadataXml;
		}

		public System.String GetGenderAttr()
		{
			return genderAttr;
		}


		public Module GetModule()
		{
			return module;
		}

		public ModuleEntity GetEntity()
		{
			return ent;
		}
		
		/// <summary> Add a sentence template. </summary>
		internal void AddSxt(System.String locale, XmlElement stxtXml)
		{
			stxtDef.Put(locale, stxtXml);
		}

		public VirtualModelAttribute GetModelAttribute()
		{
		    return modelAttribute;
		}

		public bool IsExported()
		{
			return exported;
		}
		
		/// <summary> Set metadata xml.
		/// </summary>
		internal void SetMetadataXml(XmlElement metadataXml)
		{
			this.metadataXml = metadataXml;
		}
		
		internal void SetExported(bool exported)
		{
			this.exported = exported;
		}
		
		/// <summary> Set Model Attribute </summary>
		internal void SetModelAttribute(VirtualModelAttribute modelAttribute)
		{
		    this.modelAttribute = modelAttribute;
		}

        
        /// <summary>
        /// Loads xml into attribute data structure  
        /// </summary>
        /// <param name="attrXml">Xml element representing the attribute</param>
        private void Load(XmlElement attrXml)
		{
			name = attrXml.GetAttribute("name");
			// An empty name attribute means the module is rejected at load time.
			if (name.Length == 0)
			{
				throw new RulebaseLoadException("module '" + module.GetName() + "' contains an attribute in entity '" + ent.GetName() + "' that has no name.");
			}
			
			System.String sType = attrXml.GetAttribute("type");
			try 
			{
				type = HaleyType.FromString(sType);
			} 
			catch (Exception)
			{
				throw new RulebaseLoadException("Invalid type '" + sType + "' for attribute '" + name + "' in module '" + module.GetName() + "'.");
			}
			
			// Only the text "true" in any letter case marks the attribute as imported; absent or
			// other values mean not imported.
			imported = JavaString.EqualsIgnoreCase(attrXml.GetAttribute("imported"), "true");
			genderAttr = attrXml.GetAttribute("gender-ref");
		}
	}
}
