/*
 * Serializes a session's data as XML through a streaming writer, starting at the global entity
 * instance and descending through contained child entities. WriteSessionData opens the document
 * and the root element. WriteEntityInstance and WriteChildEntity then call each other to walk the
 * containment tree, so nesting depth in the output matches containment depth in the session. A
 * SessionExportFilter chosen at construction decides which attributes, relationships and child
 * entities are written. WriteObjectValue turns each value into a typed element, and
 * WriteChangePoints adds the later periods of a time-varying value.
 */
using System;
using System.Globalization;

using Oracle.Determinations.Engine.Util;
using Oracle.Determinations.Engine.Local.Temporal;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masqueradex.Xml.Stream;
using Oracle.Determinations.Util.Xml;

namespace Oracle.Determinations.Engine.Local.IO
{
    /// <summary>
    /// The <code>SessionExporter</code> class contains the methods to export XML session data that is 
    /// valid against a session data schema. Session data is only exported for those session model 
    /// elements that are "user set".
    /// </summary>
    public sealed class SessionExporter
    {
        //---------------------------------------------------------- Constants

        const String DEFAULT_NAMESPACE = "http://oracle.com/determinations/engine/sessiondata/10.2";

        //---------------------------------------------------------- Constructors

        private readonly SessionExportFilter m_Filter;

        /// <summary>
        /// Constructor
        /// </summary>
        public SessionExporter()
        {
            // Without arguments the default filter is used, which keeps only user-set attributes
            // and relationships and skips inferred child entities.
            m_Filter = DefaultExportFilter.INSTANCE;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="verbose">Whether or not verbose data should be accepted</param>
        public SessionExporter(bool verbose)
        {
            // Passing false gives the same filter as the parameterless constructor.
            if (verbose)
            {
                m_Filter = VerboseExportFilter.INSTANCE;
            }
            else
            {
                m_Filter = DefaultExportFilter.INSTANCE;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filter">Filter to use</param>
        public SessionExporter(SessionExportFilter filter)
        {
            // Null is rejected here because every attribute, relationship and child entity is
            // passed to the filter during export.
            if (filter == null)
            {
                throw new NullPointerException("Filter cannot be null");
            }

            m_Filter = filter;
        }

        //---------------------------------------------------------- Public methods

        /// <summary>
        /// Writes Session data for a Session to XML.
        /// </summary>
        public void WriteSessionData(XMLStreamWriter writer, Session session)
        {
            writer.WriteStartDocument();
            // The default namespace is set on the writer and also declared on the root element
            // below, so every unprefixed element written afterwards belongs to it.
            writer.SetDefaultNamespace(DEFAULT_NAMESPACE);

            writer.WriteStartElement("session-data");
            writer.WriteNamespace("", DEFAULT_NAMESPACE);

            // Export always starts from the global instance; every other instance is reached only
            // through its child entities.
            EntityInstance global = session.GetGlobalEntityInstance();
            Entity ent = global.GetEntity();

            writer.WriteStartElement("entity");
            writer.WriteAttribute("id", ent.GetName());
            WriteEntityInstance(writer, ent, global);
            writer.WriteEndElement(); //end entity

            writer.WriteEndElement(); //end session-data

            writer.WriteEndDocument();
            // Flushes so buffered output reaches the underlying stream before the method returns;
            // this method does not close the writer.
            writer.Flush();
        }

        //---------------------------------------------------------- Non-public methods

        /// <summary>
        /// Recursive method that writes XML for each child instance
        /// </summary>
        private void WriteEntityInstance(XMLStreamWriter writer, Entity entity, EntityInstance instance)
        {
            writer.WriteStartElement("instance");
            writer.WriteAttribute("id", instance.GetName());

            List attrColl = entity.GetAttributes();
            for (int i = 0, n = attrColl.Size(); i < n; ++i)
            {
                RBAttr attr = (RBAttr)attrColl.Get(i);
                // Each accepted attribute element carries its declared type and whether the value
                // was inferred for this instance; the value follows as a child element.
                if (m_Filter.Accept(instance, attr))
                {
                    Object value = attr.GetValue(instance);
                    sbyte valueType = attr.GetValueType();
                    writer.WriteStartElement("attribute");
                    writer.WriteAttribute("id", attr.GetName());
                    writer.WriteAttribute("type", HaleyType.ToString(valueType));
                    writer.WriteAttribute("inferred", attr.IsInferred(instance) ? "true" : "false");
                    // A time-varying value is written as its value at index 0 followed by one
                    // change-point element for each later entry; a plain value becomes a single
                    // value element.
                    if (value is TemporalValue)
                    {
                        TemporalValue tv = (TemporalValue)value;

                        WriteObjectValue(writer, valueType, tv.GetValue(0));
                        WriteChangePoints(writer, valueType, tv);
                    }
                    else
                    {
                        WriteObjectValue(writer, valueType, value);
                    }

                    writer.WriteEndElement(); //end attribute
                }
            }


            List relColl = entity.GetRelationships();
            for (int i = 0, n = relColl.Size(); i < n; ++i)
            {
                Relationship rel = (Relationship)relColl.Get(i);
                // Containment relationships are skipped here because contained instances are
                // written as nested entity elements by the child-entity loop below.
                if (!rel.IsContainmentRelationship() && m_Filter.Accept(instance, rel))
                {
                    writer.WriteStartElement("relationship");
                    writer.WriteAttribute("id", rel.GetName());
                    writer.WriteAttribute("known", rel.IsKnown(instance) ? "true" : "false");
                    writer.WriteAttribute("user-set", rel.IsUserSet(instance) ? "true" : "false");

                    // The known-targets element is written even when the list is empty, so it is
                    // present for every exported relationship.
                    writer.WriteStartElement("known-targets");
                    List targets = rel.GetKnownTargets(instance);
                    for (int it = 0, nt = targets.Size(); it < nt; ++it)
                    {
                        EntityInstance target = (EntityInstance)targets.Get(it);
                        writer.WriteStartElement("target");
                        writer.WriteAttribute("entity-id", rel.GetTargetEntity().GetName());
                        writer.WriteAttribute("instance-id", target.GetName());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();//end known-targets

                    // Known-not-targets are written only while the relationship is not known; for
                    // a known relationship only the known-targets list appears.
                    if (!rel.IsKnown(instance))
                    {
                        writer.WriteStartElement("known-not-targets");
                        List notTargets = rel.GetKnownNotTargets(instance);
                        for (int it = 0, nt = notTargets.Size(); it < nt; ++it)
                        {
                            EntityInstance target = (EntityInstance)notTargets.Get(it);
                            writer.WriteStartElement("target");
                            writer.WriteAttribute("entity-id", rel.GetTargetEntity().GetName());
                            writer.WriteAttribute("instance-id", target.GetName());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();//end known-not-targets
                    }


                    writer.WriteEndElement();
                }
            }

            List childCol = entity.GetChildEntities();
            for (int i = 0, n = childCol.Size(); i < n; ++i)
            {
                Entity child = (Entity)childCol.Get(i);
                // With the default filter an inferred child entity is skipped entirely, including
                // all of its instances.
                if (m_Filter.Accept(instance, child))
                {
                    WriteChildEntity(writer, child, instance);
                }
            }

            writer.WriteEndElement(); //end instance
        }

        /// <summary>
        /// Writes the child entity's instances out
        /// </summary>
        void WriteChildEntity(XMLStreamWriter writer, Entity ent, EntityInstance parentEI)
        {
            writer.WriteStartElement("entity");
            writer.WriteAttribute("id", ent.GetName());
            // complete records whether the parent's containment of this child entity is complete;
            // inferred comes from the entity itself, not from the parent instance.
            writer.WriteAttribute("complete", parentEI.IsContainmentComplete(ent) ? "true" : "false");
            writer.WriteAttribute("inferred", ent.IsInferred() ? "true" : "false");

            // Each child instance is written with the child entity as its entity, which drives the
            // recursion one level deeper.
            List children = parentEI.GetChildren(ent);
            for (int i = 0, n = children.Size(); i < n; ++i)
            {
                EntityInstance child = (EntityInstance)children.Get(i);
                WriteEntityInstance(writer, ent, child);
            }

            writer.WriteEndElement();

        }

        private static void WriteChangePoints(XMLStreamWriter writer, sbyte type, TemporalValue tv)
        {
            // Starts at 1 because index 0 is the starting value, already written before this call;
            // a value of size 1 produces no change points.
            for (int i = 1; i < tv.Size(); ++i)
            {
                writer.WriteStartElement("change-point");
                // The date attribute uses the date object's own ToString, unlike value elements,
                // which go through HaleyDateFormat.
                writer.WriteAttribute("date", tv.GetDate(i).ToString());
                WriteObjectValue(writer, type, tv.GetValue(i));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes an attribute value out as an XML element
        /// </summary>
        private static void WriteObjectValue(XMLStreamWriter writer, sbyte type, Object obj)
        {
            // Null means unknown and Uncertain.INSTANCE means uncertain; both become empty marker
            // elements, and the uncertain check compares by reference.
            if (obj == null)
            {
                writer.WriteEmptyElement("unknown-val");
            }
            else if (obj == Uncertain.INSTANCE)
            {
                writer.WriteEmptyElement("uncertain-val");
            }
            else if (obj is Oracle.Determinations.Masquerade.Lang.Double)
            {
                // The same Double type serves both numbers and currency, so the declared attribute
                // type picks the element name.
                if (type == HaleyType.CURRENCY)
                {
                    writer.WriteStartElement("currency-val");
                }
                else
                {
                    writer.WriteStartElement("number-val");
                }
                // Invariant culture keeps the decimal separator a period regardless of the
                // machine's locale, so 1234.5 is written as 1234.5 rather than 1234,5.
                writer.WriteCharacters(((Number)obj).DoubleValue().ToString(
                    CultureInfo.InvariantCulture.NumberFormat));
                writer.WriteEndElement();

            }
          else if( obj is Oracle.Determinations.Masquerade.Lang.Boolean )
          {
              writer.WriteStartElement("boolean-val");
              writer.WriteCharacters(obj.ToString());
              writer.WriteEndElement();
          }
            else if (obj is Date)
            {
                Date date = (Date)obj;
                // A Date is written in the ISO date-time format only when the attribute is
                // declared DATETIME; any other declared type, such as DATE, gives the date-only
                // format.
                if (type == HaleyType.DATETIME)
                {
                    writer.WriteStartElement("datetime-val");
                    writer.WriteCharacters(HaleyDateFormat.FormatDateTimeISO(date));
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement("date-val");
                    writer.WriteCharacters(HaleyDateFormat.Format(date));
                    writer.WriteEndElement();
                }
            }
            else if (obj is String)
            {
                writer.WriteStartElement("text-val");
                // Text that XMLUtilities reports as needing it goes into a CDATA section;
                // otherwise it is written as ordinary character data.
                if (XMLUtilities.NeedsCDATA((String)obj))
                {
                    writer.WriteCData(obj.ToString());
                }
                else
                {
                    writer.WriteCharacters(obj.ToString());
                }
                writer.WriteEndElement();
            }
            else if (obj is DeterminationsEngineTimeOfDay)
            {
                DeterminationsEngineTimeOfDay time = (DeterminationsEngineTimeOfDay)obj;
                writer.WriteStartElement("time-val");
                writer.WriteCharacters(HaleyDateFormat.FormatTime(time));
                writer.WriteEndElement();
            }
            else
            {
                // Any other value type stops the export with a runtime exception naming that type,
                // leaving the document unfinished.
                throw new RuntimeException("Unable to write xml for " + obj.GetType().ToString());
            }


        }



    }
}
