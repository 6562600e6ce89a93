/*
 * Reads a rulebase metadata XML document with an event reader and attaches what it finds to a
 * rulebase that already holds its entities, attributes and relationships. The entry point buffers
 * the stream, builds the reader and calls the private overload. That overload checks the root
 * element and schema version, records build time, build number and version, then walks the root's
 * children. Entity, attribute and relationship elements only add property maps to existing
 * objects, and they throw if the named object is absent. Folder elements are parsed recursively
 * into a tree of folders and rule metadata, which is the returned list. Each child parser must
 * leave the reader just past its own end tag so the enclosing loop stays aligned.
 */
using System;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Text;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Namespace;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Masqueradex.Xml.Stream.Events;
using Oracle.Determinations.Util.Xml;
using Boolean = Oracle.Determinations.Masquerade.Lang.Boolean;

namespace Oracle.Determinations.Engine.Local {
	public static class MetadataLoader {
		private static readonly QName QNAME_ID = QName.ValueOf( "id" );
		private static readonly QName QNAME_NAME = QName.ValueOf( "name" );
		private static readonly QName QNAME_SOURCE = QName.ValueOf( "source" );
		private static readonly QName QNAME_TARGET = QName.ValueOf( "target" );
		private static readonly QName QNAME_KEY = QName.ValueOf( "key" );
		private static readonly QName QNAME_RELATIONSHIP_ID = QName.ValueOf( "relationship-id" );
		private static readonly QName QNAME_REVERSE_RELATIONSHIP_ID = QName.ValueOf( "reverse-relationship-id" );
		private static readonly QName QNAME_CONCLUDES = QName.ValueOf( "concludes" );
		private static readonly QName QNAME_ENTITY_ID = QName.ValueOf( "entity-id" );
		public static readonly QName QNAME_BUILD_TIME = QName.ValueOf( "build-time" );
		public static readonly QName QNAME_BUILD_NUMBER = QName.ValueOf( "build-number" );
		public static readonly QName QNAME_SCHEMA_VERSION = QName.ValueOf( "schema-version" );
		public static readonly QName QNAME_OPM_VERSION = QName.ValueOf( "opm-version" );
		/// <summary>
		/// The root element's schema-version attribute must equal this text exactly, or loading
		/// fails.
		/// </summary>
		public const String SCHEMA_VERSION = "2";

		private const String BUILD_TIME_FORMAT = "yyyy-MM-dd'T'HH:mm:ss";

		/// <summary>
		/// Buffer of 8 KiB placed between the raw stream and the XML reader.
		/// </summary>
		private const int BUFFER_SIZE = 1024 * 8;

		internal static List LoadMetadata( InputStream stream, LocalRulebase rulebase ) {
			var factory = Oracle.Determinations.Masqueradex.Xml.Stream.XMLInputFactory.NewInstance();
			// Turns off resolution of external entities for readers made by this factory.
			factory.SetProperty( "javax.xml.stream.isSupportingExternalEntities", Boolean.FALSE );
			var bis = new BufferedInputStream( stream, BUFFER_SIZE );
			try {
				var reader = factory.CreateXMLEventReader( bis );
				return LoadMetadata( reader, rulebase );
			} catch ( XMLStreamException e ) {
				throw new IOException( "Caught " + e.GetType() + ": " + e.Message );
			} finally {
				// A failure to close is swallowed so it cannot replace the result or an exception
				// already in flight.
				try {
					bis.Close();
				} catch ( IOException ignored ) {
				}
			}
		}

		private static List LoadMetadata( XMLEventReader reader, LocalRulebase rulebase ) {
			try {
				var folders = new ArrayList();
				Map embeddedProps = null;
				// Peeking makes the start-document event optional: it is consumed if present, and
				// the next start tag is taken as the root either way.
				var start = reader.Peek();
				if ( start.IsStartDocument() ) {
					reader.NextEvent(); // consume start-doc
				}
				var rootElement = StAXUtilities.NextStartTag( reader );
				// validate root element
				if ( !rootElement.GetName().GetLocalPart().Equals( "rulebase-metadata" ) ) {
					throw new XMLStreamException( "Unexpected root element: " + rootElement.GetName().GetLocalPart() );
				}
				// A missing attribute falls back to a default that never equals SCHEMA_VERSION, so
				// it is rejected like a wrong version.
				var schemaVersion = XMLUtilities.GetAttributeValue( rootElement, QNAME_SCHEMA_VERSION, "" );
				if ( !schemaVersion.Equals( SCHEMA_VERSION ) ) {
					throw new XMLStreamException( "Invalid metadata schema version. Expected '" + SCHEMA_VERSION +
						"' but was '" + schemaVersion + "'." );
				}

				// The build time is mandatory and must match BUILD_TIME_FORMAT followed by one
				// trailing character. A mismatch makes ParseExact throw, which surfaces as
				// IOException.
				var buildTime = XMLUtilities.GetAttributeValue( rootElement, QNAME_BUILD_TIME, null );
				if ( buildTime == null ) {
					throw new XMLStreamException( "No build time specified in metadata" );
				}
				// remove the Z (UTC/Zulu)
				buildTime = buildTime.Substring( 0, buildTime.Length - 1 );

				// The stamp is UTC, so its wall time is read in the UTC zone, not the machine's.
				rulebase.SetBuildTime( new Date( DateTime.ParseExact( buildTime, BUILD_TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture ),
					Oracle.Determinations.Masquerade.Util.TimeZone.GetTimeZone( "UTC" ) ) );
				// The build number is optional and left unset when absent, whereas the version is
				// always passed on, null included.
				var buildNumber = XMLUtilities.GetAttributeValue( rootElement, QNAME_BUILD_NUMBER, null );
				if ( buildNumber != null ) {
					rulebase.SetBuildNumber( buildNumber );
				}

				rulebase.SetOPMVersion( XMLUtilities.GetAttributeValue( rootElement, QNAME_OPM_VERSION, null ) );

				// NextTag skips whitespace to the next start or end tag. The loop ends at the
				// first end tag, which is the root's, because each child parser consumes up to and
				// including its own end tag.
				for ( var next = reader.NextTag(); next.IsStartElement(); next = reader.NextTag() ) {
					var element = next.AsStartElement();
					String elementLocalName = element.GetName().GetLocalPart();
					if ( "entity".Equals( elementLocalName ) ) {
						ParseEntity( reader, rulebase, element );
					} else if ( "relationship".Equals( elementLocalName ) ) {
						ParseRelationship( reader, rulebase, element );
					} else if ( "folder".Equals( elementLocalName ) ) {
						folders.Add( ParseFolder( reader, rulebase, element ) );
					} else if ( "properties-list".Equals( elementLocalName ) ) {
						// If several properties-list elements appear, only the last map is kept.
						embeddedProps = ParseProperties( reader );
					} else {
						throw new XMLStreamException( "Unexpected element encountered when parsing Metadata " +
							elementLocalName );
					}
				}
				// Properties are applied only after all children are read, and an empty map is not
				// applied.
				if ( embeddedProps != null && !embeddedProps.IsEmpty() ) {
					rulebase.SetProperties( embeddedProps );
				}
				folders.TrimToSize();
				return folders;
			} catch ( System.Exception e ) {
				throw new IOException( "Caught exception " + e.GetType() + ": " + e.Message );
			} finally {
				try {
					// The reader is closed on success and failure alike; close errors are ignored.
					reader.Close();
				} catch ( XMLStreamException ignored ) {
				}
			}
		}

		/// <summary>
		/// Rules and nested folders go into one list in document order, so a folder's content mixes
		/// both kinds, and recursion follows folder nesting to any depth. As at the root, a later
		/// properties-list replaces an earlier one.
		/// </summary>
		private static Object ParseFolder( XMLEventReader reader, LocalRulebase rulebase, StartElement folderElement ) {
			String name = folderElement.GetAttributeByName( QNAME_NAME ).GetValue();
			var content = new ArrayList();
			Map embeddedProps = null;
			for ( var next = reader.NextTag(); next.IsStartElement(); next = reader.NextTag() ) {
				StartElement element = next.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "rule".Equals( elementLocalName ) ) {
					content.Add( ParseRule( reader, rulebase, element ) );
				} else if ( "folder".Equals( elementLocalName ) ) {
					content.Add( ParseFolder( reader, rulebase, element ) );
				} else if ( "properties-list".Equals( elementLocalName ) ) {
					embeddedProps = ParseProperties( reader );
				} else {
					throw new XMLStreamException( "Unexpected element encountered when parsing Metadata " +
						elementLocalName );
				}
			}
			LocalRuleFolder folder;
			// A folder without rules or subfolders is built with the name-only constructor.
			if ( content.IsEmpty() ) {
				folder = new LocalRuleFolder( name );
				if ( embeddedProps != null && !embeddedProps.IsEmpty() ) {
					folder.SetProperties( embeddedProps );
				}
			} else {
				content.TrimToSize();
				folder = new LocalRuleFolder( name, content );
				if ( embeddedProps != null && !embeddedProps.IsEmpty() ) {
					folder.SetProperties( embeddedProps );
				}
			}
			return folder;
		}

		private static LocalRuleMetadata ParseRule( XMLEventReader reader, LocalRulebase rulebase, StartElement rule ) {
			var ruleId = rule.GetAttributeByName( QNAME_ID ).GetValue();
			var name = rule.GetAttributeByName( QNAME_NAME ).GetValue();
			String attrName = null;
			String entityName = null;
			LocalAttribute attr = null;
			// Both concludes and entity-id are optional. The concluded attribute is looked up only
			// when both are given; otherwise the metadata holds a null attribute.
			if ( rule.GetAttributeByName( QNAME_CONCLUDES ) != null ) {
				attrName = rule.GetAttributeByName( QNAME_CONCLUDES ).GetValue();
			}
			if ( rule.GetAttributeByName( QNAME_ENTITY_ID ) != null ) {
				entityName = rule.GetAttributeByName( QNAME_ENTITY_ID ).GetValue();
			}
			if ( attrName != null && entityName != null ) {
				attr = (LocalAttribute) rulebase.GetAttribute( attrName, entityName );
			}
			var ruleMetaData = new LocalRuleMetadata( ruleId, name, attrName, attr );
			// A rule element is either empty, in which case this tag is its own end tag, or holds
			// a child. After that child is read, NextEndTag moves past the rule's end tag.
			var stag = reader.NextTag();
			if ( stag.IsStartElement() ) {
				var element = stag.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "properties-list".Equals( elementLocalName ) ) {
					Map embeddedProps = ParseProperties( reader );
					if ( !embeddedProps.IsEmpty() ) {
						ruleMetaData.SetProperties( embeddedProps );
					}
				}
				StAXUtilities.NextEndTag( reader );
			}
			return ruleMetaData;
		}

		/// <summary>
		/// The entity must already exist in the rulebase, since metadata only decorates it.
		/// Attribute children are matched within this entity.
		/// </summary>
		private static void ParseEntity( XMLEventReader reader, LocalRulebase rulebase, StartElement entity ) {
			var entityName = entity.GetAttributeByName( QNAME_NAME ).GetValue();
			var currentEntity = (LocalEntity) rulebase.GetEntity( entityName );
			if ( currentEntity == null ) {
				throw new IllegalArgumentException( "Unknown entity " + entityName + " encountered in metadata" );
			}
			for ( var next = reader.NextTag(); next.IsStartElement(); next = reader.NextTag() ) {
				var element = next.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "attribute".Equals( elementLocalName ) ) {
					ParseAttribute( reader, element, currentEntity );
				} else if ( "properties-list".Equals( elementLocalName ) ) {
					Map embeddedProps = ParseProperties( reader );
					if ( !embeddedProps.IsEmpty() ) {
						currentEntity.SetProperties( embeddedProps );
					}
				}
			}
		}

		private static void ParseAttribute( XMLEventReader reader, StartElement attribute,
											LocalEntity currentEntity ) {
			var attributeName = attribute.GetAttributeByName( QNAME_NAME ).GetValue();
			// Lookup is scoped to the enclosing entity; an unknown name throws.
			var currentAttribute = (LocalAttribute) currentEntity.GetAttribute( attributeName );
			if ( currentAttribute == null ) {
				throw new IllegalArgumentException( "Unknown attribute " + attributeName + " in entity " +
					currentEntity.GetName() + " encountered in metadata" );
			}
			// Same shape as a rule: either empty or a properties-list child, followed by the
			// attribute's end tag.
			var next = reader.NextTag();
			if ( next.IsStartElement() ) {
				StartElement element = next.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "properties-list".Equals( elementLocalName ) ) {
					Map embeddedProps = ParseProperties( reader );
					if ( !embeddedProps.IsEmpty() ) {
						currentAttribute.SetProperties( embeddedProps );
					}
				}
				StAXUtilities.NextEndTag( reader );
			}
		}

		private static void ParseRelationship( XMLEventReader reader, LocalRulebase rulebase,
											   StartElement relationship ) {
			// relationship-id, source and target are read unconditionally; reverse-relationship-id
			// is optional.
			var relationshipName = relationship.GetAttributeByName( QNAME_RELATIONSHIP_ID ).GetValue();
			var reverseRelationshipAttr = relationship.GetAttributeByName( QNAME_REVERSE_RELATIONSHIP_ID );
			var sourceEntityName = relationship.GetAttributeByName( QNAME_SOURCE ).GetValue();
			var targetEntityName = relationship.GetAttributeByName( QNAME_TARGET ).GetValue();
			String reverseRelationshipName = null;
			if ( reverseRelationshipAttr != null ) {
				reverseRelationshipName = reverseRelationshipAttr.GetValue();
			}
			var srcEntity = (LocalEntity) rulebase.GetEntity( sourceEntityName );
			var targetEntity = (LocalEntity) rulebase.GetEntity( targetEntityName );
			if ( srcEntity == null ) {
				throw new IllegalArgumentException( "Null Entity name in relationship " + relationshipName );
			}
			if ( targetEntity == null ) {
				throw new IllegalArgumentException( "Null Entity name in relationship " + relationshipName );
			}
			// The forward relationship is looked up under the source entity and the reverse one
			// under the target entity. An empty reverse name counts as absent.
			var edge = (LocalRelationship) rulebase.GetRelationship( relationshipName, sourceEntityName );
			if ( edge == null ) {
				throw new IllegalArgumentException( "Relationship " + relationshipName + " could not be found in entity " +
					sourceEntityName );
			}
			LocalRelationship reverseEdge = null;
			if ( reverseRelationshipName != null && reverseRelationshipName.Length > 0 ) {
				reverseEdge = (LocalRelationship) rulebase.GetRelationship( reverseRelationshipName, targetEntityName );
				if ( reverseEdge == null ) {
					throw new IllegalArgumentException( "Relationship " + reverseRelationshipName +
						" could not be found in entity " + targetEntityName );
				}
			}
			var next = reader.NextTag();
			if ( next.IsStartElement() ) {
				var element = next.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "properties-list".Equals( elementLocalName ) ) {
					Map embeddedProps = ParseProperties( reader );
					if ( !embeddedProps.IsEmpty() ) {
						// Both directions receive the same map object, so they share one set of
						// properties.
						edge.SetProperties( embeddedProps );
						if ( reverseEdge != null ) {
							reverseEdge.SetProperties( embeddedProps );
						}
					}
				}
				StAXUtilities.NextEndTag( reader );
			}
		}

		/// <summary>
		/// Called right after a properties-list start tag has been read; it reads property children
		/// up to the list's end tag. Each property's key comes from its key attribute and its value
		/// from the element's text. NextEndTag then consumes the property's end tag so the loop
		/// resumes at the next sibling.
		/// </summary>
		private static Map ParseProperties( XMLEventReader reader ) {
			var ret = new ArrayMap();
			for ( var next = reader.NextTag(); next.IsStartElement(); next = reader.NextTag() ) {
				var element = next.AsStartElement();
				String elementLocalName = element.GetName().GetLocalPart();
				if ( "property".Equals( elementLocalName ) ) {
					var key = element.GetAttributeByName( QNAME_KEY ).GetValue();
					var value = StAXUtilities.GetTextData( reader );
					ret.Put( key, value );
					StAXUtilities.NextEndTag( reader );
				}
			}
			ret.TrimToSize();
			return ret;
		}
	}
}
