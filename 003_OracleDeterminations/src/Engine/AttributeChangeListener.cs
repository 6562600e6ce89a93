using Oracle.Determinations.Masquerade.Util;

namespace Oracle.Determinations.Engine
{
    /// <summary>
    /// Interface for event handling for attribute changes.
    /// Attribute change listeners, as will be seen in BeginInference, are added to the inferencer as a
    /// ListenerAdapter.  Behind the scenes, the inference engine will notify appropriately whenever
    /// an AttributeChangeListener is notified.
    /// </summary>
    public interface AttributeChangeListener : EventListener
    {
        /// <summary>
        /// Called whenever a change in an attribute value is based on a user change.
        /// </summary>
        /// <param name="e">The change event that caused the notification.</param>
        void UserChangedAttribute(AttributeChangeEvent e);

        /// <summary>
        /// Called whenever a change in an attribute value is based on an inference.
        /// </summary>
        /// <param name="e">The change event that caused the notification.</param>
        void InferredAttribute(AttributeChangeEvent e);
    }
}
