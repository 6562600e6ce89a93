namespace Oracle.Determinations.Engine.Local.Language {
    
    
    /// <summary>
    /// Two ways to get substituted text. The instance overload expects the global instance; the
    /// entity overload works from the entity's locale.
    /// </summary>
    public interface LanguageBasedSubstitutionInterface {
        
        /// <summary>
        /// Returns the text with substitutions based on the locale of the passed entity instance.
        /// </summary>
        /// <param name="form"> the sentence form(attributeness or questionness) </param>
        /// <param name="text"> the source text of attribute in active language and region </param>
        /// <param name="instance"> must be the global entity instance </param>
        /// <returns> substituted text </returns>
        string GetSubstitutedText(SentenceForm form, string text, EntityInstance instance);
        
        /// <summary>
        /// Returns the text with substitutions based on the locale of the passed entity.
        /// </summary>
        /// <param name="form"> the sentence form(attributeness or questionness) </param>
        /// <param name="text"> the source text of attribute in active language and region </param>
        /// <param name="entity"> entity for which the attribute is defined </param>
        /// <returns> substituted text </returns>
        string GetSubstitutedText(SentenceForm form, string text, Entity entity);
    }
}
