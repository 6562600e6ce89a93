/*
 * Records every attribute and relationship reachable from a starting object through proving rules
 * into one DependenciesReport for a rulebase. Build marks an object and then walks the dependent
 * objects of its proving rule, so the report also serves as the visited set: a cycle stops instead
 * of recursing forever. Repeated Build calls add to the same report, which GetReport returns.
 */
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine.Local
{

    public sealed class DependenciesBuilder
    {

        private readonly DependenciesReport report;

        public DependenciesBuilder(Rulebase rulebase)
        {
            report = new DependenciesReport(rulebase);
        }

        public void Build(LocalAttribute attr)
        {
            // Global auto-value attributes are neither marked nor traversed, so nothing their
            // proving rules depend on is reached through them.
            if (!attr.IsGlobalAutoValue() && !report.IsDependency(attr))
            {
                report.MarkDependency(attr);
                TraverseRule(attr.GetProvingRule());
            }
        }

        public void Build(LocalRelationship rel)
        {
            if (!report.IsDependency(rel))
            {
                report.MarkDependency(rel);
                TraverseRule(rel.GetProvingRule());
            }
        }

        public DependenciesReport GetReport()
        {
            return report;
        }

        /// <summary>
        /// A null rule, meaning the object has no proving rule, ends that branch of the walk.
        /// </summary>
        private void TraverseRule(AbstractRule rule)
        {
            if (rule == null)
            {
                return;
            }
            Iterator iterator = rule.GetDependentObjects().Iterator();
            while (iterator.HasNext())
            {
                object o = iterator.Next();
                if (o is LocalAttribute)
                {
                    Build((LocalAttribute)o);
                }
                else
                {
                    // Any dependent object that is not a LocalAttribute is cast to
                    // LocalRelationship, so an object of another type throws InvalidCastException
                    // here.
                    Build((LocalRelationship)o);
                }
            }
        }

    }

}
