/*
 * Collects which values were seen for each marker of one module, keyed by marker id, and combines
 * or serializes those records. ReportCoverage creates a MarkerCoverage for a marker on its first
 * report and then adds each value of the given set to it; GetCoverage reads that entry back. Merge
 * folds several modules' maps into one and hands same-marker collisions to MarkerCoverage.Merge.
 * Write emits the name, the marker count and each MarkerCoverage in turn, and Read consumes that
 * same sequence in the same order.
 */
using DataInput = Oracle.Determinations.Masquerade.IO.DataInput;
using DataOutput = Oracle.Determinations.Masquerade.IO.DataOutput;
using Map = Oracle.Determinations.Masquerade.Util.Map;
using HashMap = Oracle.Determinations.Masquerade.Util.HashMap;
using Set = Oracle.Determinations.Masquerade.Util.Set;
using Iterator = Oracle.Determinations.Masquerade.Util.Iterator;


namespace Oracle.Determinations.Engine.Analytics
{
    /// <summary>
    /// A collection of coverage data for a module.
    /// </summary>
    public class ModuleCoverage
    {
        private string m_ModuleUniqueName;
        /// <summary>
        /// Marker id to MarkerCoverage; there is at most one entry per id, since every insert is
        /// keyed by the coverage's own marker id.
        /// </summary>
        private Map m_Expressions = new HashMap();

        /// <summary>
        /// Instantiate a ModuleCoverage.
        /// </summary>
        public ModuleCoverage(string moduleUniqueName)
        {
            this.m_ModuleUniqueName = moduleUniqueName;
        }

        /// <summary>
        /// Get the module unique name.
        /// </summary>
        public virtual string GetModuleUniqueName()
        {
            return this.m_ModuleUniqueName;
        }

        /// <summary>
        /// Get the coverage for a marker of this module.
        /// </summary>
        public virtual MarkerCoverage GetCoverage(string marker)
        {
            // Returns null when no coverage has been reported or read for that marker.
            return (MarkerCoverage) m_Expressions.Get(marker);
        }

        /// <summary>
        /// Report coverage data to a module.
        /// </summary>
        internal virtual void ReportCoverage(string markerId, Set valueSet)
        {
            MarkerCoverage coverage = (MarkerCoverage) m_Expressions.Get(markerId);
            // The first report for a marker creates its entry, so later reports for the same id
            // add into that one object.
            if (coverage == null)
            {
                coverage = new MarkerCoverage(markerId);
                m_Expressions.Put(markerId, coverage);
            }

            // Every value in the set is passed on; how repeated values are handled is up to
            // MarkerCoverage.AddRelevantValue.
            Iterator it = valueSet.Iterator();
            while (it.HasNext()) 
            {
                coverage.AddRelevantValue(it.Next());
            }
        }

        /// <summary>
        /// Merge an array of coverage objects.
        /// </summary>
        public static ModuleCoverage Merge(ModuleCoverage[] modules)
        {
            // A single module is returned as is, not copied, so the caller gets the same object
            // back. The array must hold at least one element, as modules[0] is read on every path.
            if (modules.Length == 1)
                return modules[0];

            // The result takes the first module's name; the names of the other modules are not
            // compared.
            ModuleCoverage result = new ModuleCoverage(modules[0].m_ModuleUniqueName);
            for (int i = 0; i < modules.Length; ++i)
            {
                ModuleCoverage m = modules[i];
                Iterator markerIt = m.m_Expressions.Values().Iterator();
                while (markerIt.HasNext())
                {
                    MarkerCoverage mCoverage = (MarkerCoverage) markerIt.Next();
                    MarkerCoverage rMark = (MarkerCoverage) result.m_Expressions.Get(mCoverage.GetMarkerId());
                    if (rMark == null)
                    {
                        // A marker seen for the first time is stored as the input's own object, so
                        // the result shares it with that input module.
                        result.m_Expressions.Put(mCoverage.GetMarkerId(), mCoverage);
                    }
                    else
                    {
                        // Example: modules A and B both hold marker m. A's m is stored first, then
                        // B's m and the stored one are merged into a new entry that replaces it.
                        MarkerCoverage newMark = MarkerCoverage.Merge(new MarkerCoverage[] {mCoverage, rMark});
                        result.m_Expressions.Put(mCoverage.GetMarkerId(), newMark);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Write debugging data to a data output stream.
        /// </summary>
        public virtual void Write(DataOutput output)
        {
            output.WriteUTF(m_ModuleUniqueName);
            // The count precedes the entries so that Read knows how many MarkerCoverage records
            // follow.
            output.WriteInt(m_Expressions.Size());
            // Entries come out in map iteration order. Read re-keys each one by its marker id, so
            // that order does not matter.
            Iterator it = m_Expressions.Values().Iterator();
            while (it.HasNext())
            {
                MarkerCoverage coverage = (MarkerCoverage) it.Next();
                coverage.Write(output);
            }
        }

        /// <summary>
        /// Read from a data input stream.
        /// </summary>
        public static ModuleCoverage Read(DataInput input)
        {
            string uniqueName = input.ReadUTF();
            ModuleCoverage result = new ModuleCoverage(uniqueName);
            // Read must mirror Write exactly: UTF name, int count, then that many MarkerCoverage
            // records.
            int count = input.ReadInt();
            for (int i = 0; i < count; ++i)
            {
                MarkerCoverage markerCoverage = MarkerCoverage.Read(input);
                result.m_Expressions.Put(markerCoverage.GetMarkerId(), markerCoverage);
            }

            return result;
        }
    }
}
