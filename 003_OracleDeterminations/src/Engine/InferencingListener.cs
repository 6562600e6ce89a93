using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Listener interface for inferencing event handling.
    /// Inferencing listeners are added to an subscribers parameter in the Session.inferAttributes method.
    /// The engine will notify the inferencingListener as it infers attributes on behalf of a session.
    /// Clients of the engine can register any classes that implement this interface to listen for events
    /// while the engine is inferring attributes.
    /// </summary>
    public interface InferencingListener : EventListener, Serializable
    {
        /// <summary>
        /// Called once before inferencing starts, then RuleInferenced for each rule, then
        /// EndInferencing once.
        /// </summary>
        void BeginInferencing(InferencingEvent Event);
        void RuleInferenced(InferencingEvent Event);
        void EndInferencing(InferencingEvent Event);
    }
}
