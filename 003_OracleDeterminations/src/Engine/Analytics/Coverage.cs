/*
 * Aggregates coverage from test sessions into per-module ModuleCoverage records, along with the
 * set of goal attributes seen and a count of sessions added. AddSession walks each relevant
 * expression marker of a session, creates the marker's module record the first time that module
 * appears, and reports the marker's relevant values into it. Merge combines several aggregates: it
 * sums their session counts, unions their goals, and groups module records by unique name so
 * ModuleCoverage.Merge can combine them. Write and Read share one field order: goal count and
 * names, module count and modules, then the session count.
 */
using System;
using Oracle.Determinations.Masquerade;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using Oracle.Determinations.Masquerade.Util;
using Character = Oracle.Determinations.Masquerade.Lang.Character;
using Oracle.Determinations.Engine.Local;
using Oracle.Determinations.Engine.Local.Eval;
using Oracle.Determinations.Engine.Local.Temporal;

namespace Oracle.Determinations.Engine.Analytics
{
    /// <summary>
    /// Aggregates coverage information over a number of test sessions.
    ///
    /// <p>Each session is added by calling <see cref="AddSession"/>, which merges the
    /// relevant expressions and values exercised in that session into the coverage
    /// of their modules.</p>
    /// </summary>
    ///
    /// <seealso cref="SessionCoverage"/>
    public class Coverage
    {
        /// <summary>
        /// Goes up by one for each AddSession call, even when the session has no relevant
        /// expressions, and is summed across inputs by Merge.
        /// </summary>
        private int m_SessionCount = 0;
        /// <summary>
        /// Because this is a set, an attribute reported by many sessions is stored once. Write
        /// casts every element to EntityAttributeName, so only such names should be added.
        /// </summary>
        private readonly Set m_GoalAttributes = new HashSet();
        /// <summary>
        /// In AddSession the key is the marker's module id; in Merge and Read it is the module's
        /// unique name. The value is the ModuleCoverage for that module.
        /// </summary>
        private readonly Hashtable m_Modules = new Hashtable();

        public Coverage()
        {
        }

        //----------------------------------------------------------------
        //
        // Basic coverage methods used during aggregation
        //
        //----------------------------------------------------------------
        public virtual void AddSession( SessionCoverage coverage )
        {
            // The count is taken before any marker is looked at, so it does not depend on what the
            // session covered.
            m_SessionCount++;

            // Set union: if two sessions both report attribute A, the goals still hold A only
            // once.
            m_GoalAttributes.AddAll( coverage.GetAttributes() );
	    
            // Only expressions the session marked as relevant are visited, so modules with no
            // relevant expressions never get a record.
            for ( Iterator it = coverage.GetCoverage().GetRelevantExpressions().Iterator();
                  it.HasNext(); )
            {
                ExpressionMarker marker = (ExpressionMarker) it.Next();

                ModuleCoverage modCoverage = (ModuleCoverage) m_Modules.Get(
                    marker.GetModuleId());

                // The module record is created on first use. Later markers of the same module add
                // to the same record.
                if ( modCoverage == null )
                {
                    modCoverage = new ModuleCoverage( marker.GetModuleId() );
                    m_Modules.Put( marker.GetModuleId(), modCoverage );
                }

                // These are the values that were recorded for this particular marker in the
                // session.
                Set relevantValues = coverage.GetCoverage().
                    GetRelevantValues( marker );

                // Passes the marker id and its values to the module record, which accumulates them
                // across sessions.
                modCoverage.ReportCoverage( 
                    marker.GetMarkerId(), relevantValues );
            }
        }
        
        /// <summary>
        /// The lookup uses the key stored in the table and returns null when no module is stored
        /// under that key.
        /// </summary>
        public virtual ModuleCoverage GetModuleCoverage( string moduleUniqueName )
        {
            return (ModuleCoverage) m_Modules.Get( moduleUniqueName );
        }

        /// <summary>
        /// Returns a <code>MarkerCoverage</code> object that describes coverage of the named
        /// test marker, taken from the first module that holds such a marker.
        /// </summary>
        /// <param name="marker"> the name of the test marker</param>
        /// <returns> the obtained marker coverage, or <code>null</code> if no module holds such a marker.</returns>

        public virtual MarkerCoverage GetCoverage( string marker )
        {
            // Modules are scanned in the table's iteration order. If several modules hold a marker
            // with this name, the one returned depends on that order.
            for ( Iterator it = m_Modules.Values().Iterator(); it.HasNext();  )
            {
                ModuleCoverage modCoverage = (ModuleCoverage)(it.Next());
                MarkerCoverage markerCoverage = modCoverage.GetCoverage( marker );
                if ( markerCoverage != null )
                {
                    return markerCoverage;
                }
            }
            return null;
        }
        
        public virtual ModuleCoverage[] GetAllModules()
        {
            // The array is sized from the module count, and the values are then copied into it.
            ModuleCoverage[] coverages = new ModuleCoverage[ m_Modules.Values().Size() ];
            m_Modules.Values().ToArray( coverages );
            return coverages;
        }
    
        public virtual Set GetGoals()
        {
            // Callers get a view they cannot modify, so goals can change only through AddSession,
            // Merge or Read.
            return Collections.UnmodifiableSet( m_GoalAttributes );
        }
    
        public virtual int GetSessionCount()
        {
            return m_SessionCount;
        }

        //----------------------------------------------------------------
        //
        // Merging of Coverage instances 
        //
        //----------------------------------------------------------------
        public static Coverage Merge( Coverage[] coverage )
        {
            // The result is a new aggregate built only by reading the inputs' fields. An empty
            // input array gives zero sessions, no goals and no modules.
            Coverage merged = new Coverage();

            // Groups module records by unique name across all inputs. For example, if two inputs
            // each hold module "A", the list under "A" has two entries.
            Hashtable modMerge = new Hashtable();
            for ( int i=0 ; i < coverage.Length ; i++ )
            {
                // Adds up session counts. For example, inputs with 3 and 4 sessions give 7.
                merged.m_SessionCount += coverage[i].m_SessionCount;
                
                merged.m_GoalAttributes.AddAll( coverage[i].m_GoalAttributes );

                for ( Iterator it = coverage[i].m_Modules.Values().Iterator();
                      it.HasNext();  )
                {
                    ModuleCoverage c = (ModuleCoverage)it.Next();
                    List l = (List) modMerge.Get( c.GetModuleUniqueName() );

                    if ( l == null )
                    {
                        l = new ArrayList();
                        modMerge.Put( c.GetModuleUniqueName(), l );
                    }
                    l.Add( c );
                }
            }

            // Every group goes through ModuleCoverage.Merge, including groups with only one
            // record.
            for ( Iterator it = modMerge.KeySet().Iterator(); it.HasNext();  )
            {
                Object key = it.Next();
                List l = (List) modMerge.Get( key );
                ModuleCoverage[] toMerge = new ModuleCoverage[ l.Size() ];
                l.ToArray( toMerge );
                // The merged record is stored under the same unique name that was used for
                // grouping.
                merged.m_Modules.Put( key, ModuleCoverage.Merge( toMerge ) );
            }

            return merged;
        }

        //----------------------------------------------------------------
        //
        // Serialization
        //
        //----------------------------------------------------------------
        public virtual void Write( DataOutput output )
        {
            // Writes the goal count first so Read knows how many names come next.
            output.WriteInt( m_GoalAttributes.Size() );
            for ( Iterator it = m_GoalAttributes.Iterator(); it.HasNext();  )
            {
                EntityAttributeName name = (EntityAttributeName)it.Next();
                name.Write( output );
            }
            
            // Writes the module count, then each module in the table's iteration order.
            output.WriteInt( m_Modules.Size() );
            for ( Iterator it = m_Modules.Values().Iterator(); it.HasNext();  )
            {
                Object o = it.Next();
                ((ModuleCoverage)o).Write( output );
            }
            
            // The session count is written last, so Read has to read it after all the modules.
            output.WriteInt( m_SessionCount );
        }

        public static Coverage Read( DataInput input )
        {
            Coverage c = new Coverage();

            // Reads fields in the order Write produced them. A stream with a different layout
            // gives wrong counts.
            int goalNameCount = input.ReadInt(); 
            for ( int i=0 ; i < goalNameCount ; i++ )
            {
                c.m_GoalAttributes.Add( EntityAttributeName.Read( input ) );
            }
            
            int moduleCount = input.ReadInt();
            for ( int i=0 ; i < moduleCount ; i++  )
            {
                ModuleCoverage m = ModuleCoverage.Read( input );
                // Modules read back are keyed by unique name, whatever key they had when they were
                // written.
                c.m_Modules.Put( m.GetModuleUniqueName(), m );
            }
            
            c.m_SessionCount = input.ReadInt();
            return c;
        }
    }
}
