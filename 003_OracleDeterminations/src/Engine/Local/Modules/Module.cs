/*
 * Loads one rulebase module from a files container and builds its data model. The constructor
 * reads the core XML, the metadata and the per-locale files, then builds the entity and
 * relationship maps. It then attaches sentence text and metadata to them and marks the items named
 * in the module definition as exported. That order is required, because each later step looks up
 * entities and relationships in maps that only LoadDataModel fills. Rank measures distance from a
 * root module; AddParent can later lower it when a shorter path is found.
 */
using System;

using Oracle.Determinations.Util.Xml.Dom;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Engine;
using Oracle.Determinations.Engine.Exceptions;

namespace Oracle.Determinations.Engine.Local.Modules
{
	internal sealed class Module
	{
		private readonly FilesContainer container;
		private readonly string name;
		private readonly string scopeId;
		private XmlDocument rbCoreXml;
		private XmlElement rbCoreRootEl;
		private XmlDocument metaDataXml;
		private XmlDocument moduleDefinition;
		private string defaultLocale;
		private string region;
		private string compileVersion;
		private Map entities;
		private Map relationships;
		private readonly List parents = new ArrayList();
		private readonly List dependencies = new ArrayList();
		/// <summary>
		/// Always overwritten in the constructor; root modules get 0.
		/// </summary>
		private int rank = -1;
		/// <summary>
		/// Keyed by the xml:lang of each sentence-text file; a second file with the same locale
		/// replaces the first.
		/// </summary>
		private readonly Map stxtXmlFiles = new HashMap();
		private readonly Map exsXmlFiles = new HashMap();
		/// <summary>
		/// Keyed by the file name without its ".xface" suffix, e.g. "Tax.xface" is stored under
		/// "Tax".
		/// </summary>
		private readonly Map dependantXfaces = new HashMap();

		public Module(Module firstParent, FilesContainer container, string name)
		{
			this.container = container;
			if (firstParent != null)
			{
				parents.Add(firstParent);
			}
			this.name = name;
			// Derived only from the name, so two names differing only in dropped characters give
			// the same scope id.
			scopeId = MakeScopeId(name);

			if (firstParent != null)
				rank = firstParent.rank + 1;
			else
				rank = 0;

			// InitFiles must run first: every later step reads the documents it loads.
			InitFiles();
			LoadDataModel();
			LoadStxt();
			LoadMetadata();
			// The export step runs only when a ".xrbd" file with exactly the module's name was
			// found.
			if (moduleDefinition != null)
				SetExported();
		}

		private void InitFiles()
		{
			try
			{
				InputStream rbCoreFile = container.GetFile(new StringBuffer().Append(name).Append(".xml").ToString());
				rbCoreXml = new XmlDocument();
				rbCoreXml.Load(rbCoreFile);
				rbCoreFile.Close();
				rbCoreRootEl = rbCoreXml.SelectSingleElement("/rulebase");
				region = rbCoreRootEl.GetAttribute("region");
				compileVersion = rbCoreRootEl.GetAttribute("product-version");
				string[] versionParts = JavaString.Split(compileVersion, "\\.");
				if (versionParts.Length != 4)
				{
					throw new RulebaseLoadException(new StringBuffer().Append("Invalid product version: ").Append(compileVersion).ToString());
				}
				if (!versionParts[0].Equals("10") || !versionParts[1].Equals("4"))
				{
					throw new UnsupportedRulebaseVersionException(versionParts[0], versionParts[1]);
				}
				InputStream metaDataFile = container.GetFile(new StringBuffer().Append(name).Append(".metadata").ToString());
				metaDataXml = new XmlDocument();
				metaDataXml.Load(metaDataFile);
				metaDataFile.Close();
				// Only top-level entries (names without '/') are read. The branches are tested in
				// order, so a file matching the stxt test never reaches the later ones. The
				// ".xface" branch accepts any prefix, unlike the stxt and exs branches, which need
				// the module name as prefix.
				foreach (object oFile in container.GetFiles())
				{
					string file = (string) oFile;
					if (file.IndexOf('/') == -1)
					{
						if (file.StartsWith(name) && file.EndsWith(".stxt"))
						{
							InputStream in_stream = container.GetFile(file);
							XmlDocument xd = new XmlDocument();
							xd.Load(in_stream);
							in_stream.Close();

							XmlElement sentElem = xd.SelectSingleElement("/sentence-text");
							string locale = sentElem.GetAttribute("xml:lang");
							stxtXmlFiles.Put(locale, xd);

							// The default locale comes only from the exact "name.stxt" file;
							// "name_fr.stxt" adds a locale but leaves the default unset.
							if (file.Equals(new StringBuffer().Append(name).Append(".stxt").ToString()))
							{
								defaultLocale = locale;
							}
						}
						else if (file.EndsWith(".xface"))
						{
							InputStream in_stream = container.GetFile(file);
							XmlDocument xd = new XmlDocument();
							xd.Load(in_stream);
                            in_stream.Close();
							string xface_prefix = JavaString.Substring(file, 0, file.Length - ".xface".Length);
							dependantXfaces.Put(xface_prefix, xd);
						}
						else if (file.Equals(new StringBuffer().Append(name).Append(".xrbd").ToString()))
						{
							InputStream in_stream = container.GetFile(file);
							XmlDocument xd = new XmlDocument();
							xd.Load(in_stream);
							in_stream.Close();
							moduleDefinition = xd;
						}
						else if (file.StartsWith(name) && file.EndsWith(".exs"))
						{
							InputStream in_stream = container.GetFile(file);
							XmlDocument xd = new XmlDocument();
							xd.Load(in_stream);
							in_stream.Close();

							XmlElement xcomElem = xd.SelectSingleElement("/interactive-components");
							string locale = xcomElem.GetAttribute("xml:lang");
							exsXmlFiles.Put(locale, xd);
						}
					}
				}
			}
			catch (Exception t)
			{
				throw new UnsatisfiedModuleDependencyException(name, t.Message, t);
			}
		}

		public string GetScopeId()
		{
			return scopeId;
		}

		public List GetParents()
		{
			return parents;
		}

		public List GetDependencies()
		{
			return dependencies;
		}

		public FilesContainer GetContainer()
		{
			return container;
		}

		public string GetName()
		{
			return name;
		}

        // gets the unique name from the xml, falling back to the module name
        public string GetUniqueName()
        {
            string uniqueName = GetRules().GetAttribute("module");
            if (uniqueName == null)
            {
                return name; // did not come from an sdf
            }
            return uniqueName;
        }

		public string GetDefaultLocale()
		{
			return defaultLocale;
		}

		public string GetRegion()
		{
			return region;
		}

		public string[] GetSupportedLocales()
		{
			// The order follows the hash map's key order, so it is not stable or sorted.
			string[] ret = new string[stxtXmlFiles.Size()];
			int i = 0;
			for (Iterator iter = stxtXmlFiles.KeySet().Iterator(); iter.HasNext();)
			{
				ret[i++] = (string) iter.Next();
			}
			return ret;
		}

		public int GetRank()
		{
			return rank;
		}

		public bool IsRoot()
		{
			return parents.Size() == 0;
		}

		public XmlDocument GetModuleInterfaceFile()
		{
			return moduleDefinition;
		}

		public XmlDocument GetRulebaseCoreFile()
		{
			return rbCoreXml;
		}

		public XmlElement GetRulebaseCoreRootElement()
		{
			return rbCoreRootEl;
		}

		public ModuleEntity GetEntity(string entityName)
		{
			return(ModuleEntity) entities.Get(entityName);
		}

		public ModuleRelationship GetRelationship(string relationshipName)
		{
			return GetRelationship(relationshipName, false);
		}

		public ModuleRelationship GetRelationship(string relationshipName, bool searchReverse)
		{
			// The forward name is tried first. Reverse names are scanned only on request, and null
			// comes back when nothing matches.
			ModuleRelationship mr = (ModuleRelationship) relationships.Get(relationshipName);
			if (mr == null)
			{
				if (searchReverse)
				{
					for (Iterator i = relationships.Values().Iterator(); i.HasNext();)
					{
						ModuleRelationship sr = (ModuleRelationship) i.Next();
						if (sr.GetReverseName().Equals(relationshipName))
						{
							return sr;
						}
					}
				}
			}
			return mr;
		}

		public Map GetRelationships()
		{
			return relationships;
		}

		public Map GetEntities()
		{
			return entities;
		}

		public string GetCompileVersion()
		{
			return compileVersion;
		}

		public XmlDocument GetStxtFile(string locale)
		{
			// Throws instead of returning null, so callers must only ask for locales listed by
			// GetSupportedLocales.
			XmlDocument stxtDom = (XmlDocument) stxtXmlFiles.Get(locale);
			if (stxtDom == null)
			{
				throw new IllegalArgumentException("Module does not support locale: " + locale);
			}
			return stxtDom;
		}

        public XmlDocument GetExsFile(string locale)
        {
            XmlDocument exsDom = (XmlDocument)exsXmlFiles.Get(locale);
            if (exsDom == null)
            {
                throw new IllegalArgumentException("Module does not support locale: " + locale);
            }
            return exsDom;
        }

		public XmlDocument GetMetaDataFile()
		{
			return metaDataXml;
		}

		public Collection GetAllStxts()
		{
			return stxtXmlFiles.Values();
		}

        public Collection GetAllExsFiles()
        {
            return exsXmlFiles.Values();
        }

		public Map GetDependantModuleInterfaces()
		{
			return dependantXfaces;
		}

		public XmlElement GetRules()
		{
			return rbCoreRootEl.SelectSingleElement("rules");
		}

		internal void AddParent(Module parent)
		{
			parents.Add(parent);
			// Keeps rank at the minimum over all parents plus one: a module at rank 3 that gains a
			// parent at rank 0 drops to 1. A parent with a higher rank leaves it unchanged.
			if (parent.rank + 1 < rank)
			{
				rank = parent.rank + 1;
			}
		}

		private void LoadDataModel()
		{
			List entityElms = rbCoreRootEl.SelectElements("entity");
			// Entities are keyed by their own reported name; a duplicate name replaces the earlier
			// entity.
			entities = new HashMap(entityElms.Size());
			int num_elms;
			for (num_elms = 0; num_elms < entityElms.Size(); num_elms++)
			{
                XmlElement entityElm = (XmlElement)entityElms.Get(num_elms);
                ModuleEntity entity = new ModuleEntity(entityElm, this);
                entities.Put(entity.GetName(), entity);
			}

			List relationshipElms = rbCoreRootEl.SelectElements("relationship");
			relationships = new HashMap(relationshipElms.Size());
			for (int i = 0; i < relationshipElms.Size(); i++)
			{
                XmlElement relationshipElm = (XmlElement)relationshipElms.Get(i);
                ModuleRelationship rel = new ModuleRelationship(relationshipElm, this);
				relationships.Put(rel.GetName(), rel);
				// A containment relationship makes its source the parent of its target entity, so
				// containment is set up while the relationships load.
				if (rel.IsContainment())
				{
					rel.GetTarget().SetParent(rel.GetSource());
				}
			}
		}

		/// <summary>
		/// Relies on LoadDataModel having filled the entities and relationships, which the sentence
		/// text is attached to.
		/// </summary>
		private void LoadStxt()
		{
			for (Iterator locales = stxtXmlFiles.KeySet().Iterator(); locales.HasNext();)
			{
				string locale = (string) locales.Next();
				XmlDocument stxtFile = (XmlDocument) stxtXmlFiles.Get(locale);
				LoadSentenceText(entities, stxtFile, locale);
			}
		}

		private void LoadSentenceText(Map entities, XmlDocument stxtFile, string locale)
		{
			// <sentence-text> (<attribute>|<relationship>)* </sentence-text>

			List attributeElms = stxtFile.SelectElements("/sentence-text/attribute");
			if (attributeElms != null)
			{
				for (int i = 0; i < attributeElms.Size(); i++)
				{
					XmlElement attrElm = (XmlElement) attributeElms.Get(i);
					string attributeName = attrElm.GetAttribute("attr-id");
					string entityName = attrElm.GetAttribute("entity");
					ModuleEntity entity = (ModuleEntity) entities.Get(entityName);
					// An stxt entry naming an unknown entity or attribute aborts the load, rather
					// than being skipped.
					if (entity == null)
					{
						throw new RulebaseLoadException("Unknown entity in stxt: " + entityName);
					}
					ModuleAttribute attribute = entity.GetAttribute(attributeName);
					if (attribute == null)
					{
						throw new RulebaseLoadException("Unknown attribute in stxt: " + attributeName);
					}

					attribute.AddSxt(locale, attrElm);
				}
			}

			attributeElms = stxtFile.SelectElements("/sentence-text/relationship");
			if (attributeElms != null)
			{
				for (int i = 0; i < attributeElms.Size(); i++)
				{
					XmlElement relElm = (XmlElement) attributeElms.Get(i);
					string relName = relElm.GetAttribute("relationship-id");
					// The id may be either direction's name. The reverse search finds the
					// relationship, and the comparisons below pick the forward or reverse sentence
					// slot.
					ModuleRelationship mr = GetRelationship(relName, true);
					if (mr.GetName().Equals(relName))
					{
						mr.AddForwardSxt(locale, relElm);
					}
					else if (mr.GetReverseName().Equals(relName))
					{
						mr.AddReverseSxt(locale, relElm);
					}
				}
			}
		}

		private void SetExported()
		{
			XmlElement rootEl = moduleDefinition.SelectSingleElement("/root");
			List entitiesElms = rootEl.SelectElements("entities/entity");
			if (entitiesElms != null)
			{
				int num, num_elms;
				for (num = 0; num < entitiesElms.Size(); num++)
				{
					XmlElement entityElm = (XmlElement) entitiesElms.Get(num);
					string entityName = entityElm.GetAttribute("public-id");
					// An empty public-id falls back to the ref attribute.
					if (entityName.Length == 0)
					{
						entityName = entityElm.GetAttribute("ref");
					}
					ModuleEntity entity = (ModuleEntity) entities.Get(entityName);
					if (entity == null)
					{
						throw new RulebaseLoadException("Unknown entity in interface: " + entityName);
					}
					entity.SetExported(true);

					List attributeElms = entityElm.SelectElements("attribute");
					if (attributeElms != null)
					{
						for (num_elms = 0; num_elms < attributeElms.Size(); num_elms++)
						{
                            XmlElement attributeElm = (XmlElement)attributeElms.Get(num_elms);
                            // Exported attributes are looked up by their public-name within the
                            // entity just found.
                            string attributeName = attributeElm.GetAttribute("public-name");
							ModuleAttribute attribute = entity.GetAttribute(attributeName);
							if (attribute == null)
							{
								throw new RulebaseLoadException("Unknown attribute in interface: " + attributeName);
							}
							attribute.SetExported(true);
						}
					}
				}
			}

			// Relationships are matched only by public-id, with no ref fallback as entities have.
			List relElms = rootEl.SelectElements("relationships/relationship");
			if (relElms != null)
			{
				for (int i = 0; i < relElms.Size(); i++)
				{
                    XmlElement relElm = (XmlElement)relElms.Get(i);
                    string relationshipName = relElm.GetAttribute("public-id");
					ModuleRelationship relationship = (ModuleRelationship) relationships.Get(relationshipName);
					if (relationship == null)
					{
						throw new RulebaseLoadException("Unknown relationship in interface: " + relationshipName);
					}
					relationship.SetExported(true);
				}
			}
		}

		private void LoadMetadata()
		{
			// Each metadata element is attached to the entity, attribute or relationship of the
			// same name loaded by LoadDataModel.
			XmlElement rootEl = metaDataXml.SelectSingleElement("/rulebase-metadata");

			List entityNodeList = rootEl.SelectElements("entity");
			if (entityNodeList != null)
			{
				int node_iter;
				for (node_iter = 0; node_iter < entityNodeList.Size(); node_iter++)
				{
                    XmlElement entityElm = (XmlElement)entityNodeList.Get(node_iter);
                    string entityName = entityElm.GetAttribute("name");
					ModuleEntity entity = GetEntity(entityName);
					entity.SetMetadataXml(entityElm);

					List attNodeList = entityElm.SelectElements("attribute");
					if (attNodeList != null)
					{
						int node_iter2;
						for (node_iter2 = 0; node_iter2 < attNodeList.Size(); node_iter2++)
						{
                            XmlElement attElm = (XmlElement)attNodeList.Get(node_iter2);
                            string attId = attElm.GetAttribute("name");
							ModuleAttribute attribute = entity.GetAttribute(attId);
							attribute.SetMetadataXml(attElm);
						}
					}
				}
			}

			List relNodeList = rootEl.SelectElements("relationship");
			if (relNodeList != null)
			{
				for (int node_iter = 0; node_iter < relNodeList.Size(); node_iter++)
				{
                    XmlElement relElm = (XmlElement)relNodeList.Get(node_iter);
                    string relId = relElm.GetAttribute("relationship-id");
					ModuleRelationship relationship = GetRelationship(relId);
					relationship.SetMetadataXml(relElm);
				}
			}
		}

		/// <summary>
		/// Keeps letters and digits, turns spaces into underscores and drops everything else,
		/// adding 'm' before a leading digit. For example, "2 Tax-Rules" gives 'm','2', then '_'
		/// for the space, then "Tax" with '-' dropped, then "Rules": "m2_TaxRules".
		/// </summary>
		private static string MakeScopeId(string name)
		{
			StringBuffer id = new StringBuffer();
			char[] chars = name.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				char c = chars[i];
				// Only the very first character is checked, so " 2x" becomes "_2x" with no prefix.
				if (i == 0 && Character.IsDigit(c))
				{
					id.Append('m');
				}
				if (Character.IsLetterOrDigit(c))
				{
					id.Append(c);
				}
				else if (c == ' ')
				{
					id.Append('_');
				}
			}
			return id.ToString();
		}
	}
}
