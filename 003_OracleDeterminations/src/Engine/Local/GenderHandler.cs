using OJC = Oracle.Determinations.Masquerade.Lang;
using OJU = Oracle.Determinations.Masquerade.Util;
using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;
using System;
using Oracle.Determinations.Masquerade.Util;


namespace Oracle.Determinations.Engine.Local
{
	/// <summary>
	/// An object that holds a reference to a gender attribute (which is not in use)
	/// for an entity that does not have a gender attribute.  This object may be
	/// used to provide default gender values across an entire entity.  A single
	/// gender handler controls the gender of a single entity term (attribute,
	/// function, etc.), which has no potential actual effect on the result of the
	/// engine.  However, when the definition includes relevant gender placeholders
	/// (for example, <b>=</b><i>&lt;entity id="XXX"&gt;ask his mother</i>), each
	/// term of the entity fills these gender positions in its text elements.
	/// If no gender handler is used, it will choose the default <tt>"$"</tt> for each
	/// element.  Thus, terms that only contain plain text elements, such as
	/// <b>=</b><i>ask their mother</i>}, will not have any problems.  However, if a
	/// definition like <b>=</b><i>&lt;entity id="XXX"&gt;ask ($) mother</i> has been used
	/// with gender handling this way, it will cause errors.
	/// <p/>
	/// <b>Warning:</b> entities and the term definitions in them may be shared
	/// between multiple rule sets which use gender terms.  They <b>must</b> share a
	/// gender handler in this case; if they do not, an intermingled mess of genders
	/// will result.
	/// </summary>
	public sealed class GenderHandler : Serializable
	{

		/// <summary>
		/// The default handlers for well-known genders.
		/// </summary>
		public static readonly GenderHandler MALE = new GenderHandler(GenderType.MALE),
	    FEMALE = new GenderHandler(GenderType.FEMALE),
	    NEUTER = new GenderHandler(GenderType.NEUTER),
	    GENERIC = new GenderHandler(GenderType.GENERIC);

		/// <summary>
		/// Fallback gender returned whenever the gender attribute is absent, uncertain, or holds
		/// text that maps to GENERIC.
		/// </summary>
		private readonly GenderType m_DefaultGender;

		/// <summary>
		/// Null for the shared static handlers; then every entity is treated as sharing this
		/// handler.
		/// </summary>
		private readonly LocalAttribute m_GenderAttribute;

		/// <summary>
		/// Only used for the four static handlers, which have no gender attribute.
		/// </summary>
		private GenderHandler(GenderType defaultGender)
		{

			m_DefaultGender = defaultGender;
			m_GenderAttribute = null;

			// The check runs after the fields are assigned, but the throw still means no instance
			// with a null default gender can escape.
			if (defaultGender == null)
			{
				throw new NullPointerException("Default gender must not be null");
			}

		}

		/// <summary>
		/// Creates a new gender handler with the specified default gender. Even if a
		/// particular entity instance has no gender attribute, it is considered
		/// associated with this handler. If the default gender is <tt>"MALE"</tt>,
		/// terms referring to gender will be rendered as <tt>"him"</tt> or
		/// <tt>"his"</tt>; if the default gender is <tt>"FEMALE"</tt>, they will be
		/// rendered as <tt>"her"</tt> Similarly, the default gender may be
		/// <tt>"NEUTER"</tt> to indicate an impersonal object.
		/// </summary>
		/// <exception cref="com.oracle.determinations.masquerade.lang.NullPointerException"></exception>
		public GenderHandler(GenderType defaultGender, LocalAttribute genderAttribute)
		{

			m_DefaultGender = defaultGender;
			m_GenderAttribute = genderAttribute;

			if (defaultGender == null)
			{
				throw new NullPointerException("Default gender must not be null");
			}

			// Throws if genderAttribute is null, since the attribute is dereferenced here without
			// a check.
			if (m_GenderAttribute.GetValueType() != HaleyType.TEXT)
			{
				throw new IllegalArgumentException("Gender attribute must be of type TEXT");
			}

			// Marks the attribute itself so it is known to carry gender; this happens only after
			// both checks pass.
			m_GenderAttribute.IsGenderAttribute(true);

		}

		/// <summary>
		/// Any type other than MALE, FEMALE or NEUTER, including GENERIC, maps to the GENERIC
		/// handler.
		/// </summary>
		public static GenderHandler GetDefaultGenderHandler(GenderType type)
		{
			if (type == GenderType.MALE)
			{
				return MALE;
			}
			else if (type == GenderType.FEMALE)
			{
				return FEMALE;
			}
			else if (type == GenderType.NEUTER)
			{
				return NEUTER;
			}
			return GENERIC;
		}

		/// <summary>
		/// Return true if this attribute belongs to the same entity as the side
		/// ejecting LocalAttribute.  This method is used during pre-processing
		/// so we do not have to concern ourselves with passing a LocalAttribute
		/// associate with different session instances than mine.
		/// </summary>
		/// <param name="attr">The side ejecting LocalAtribute to test</param>
		/// <returns>TRUE if this side ejecting LocalAttribute belongs to the same entity</returns>
		internal bool IsSameEntity(LocalAttribute attr)
		{
			// A handler without a gender attribute accepts attributes of any entity.
			return ((m_GenderAttribute == null) || (attr.GetEntity() == m_GenderAttribute.GetEntity()));
		}

		/// <returns>The default gender used by this gender handler.</returns>
		public GenderType GetDefaultGender()
		{
			return m_DefaultGender;
		}

		/// <returns> The attribute holding the gender for this gender handler.</returns>
		public LocalAttribute GetGenderAttribute()
		{
			return m_GenderAttribute;
		}

		/// <summary>
		/// Determine the gender of this entityInstance from side ejecting LocalAttribute
		/// with a value of TEXT.  If the side ejecting LocalAttribute is not defined, or
		/// the side ejecting LocalAttribute is uncertain, or the TEXT values do not represent
		/// gender, then it returns the defaultGender for this GenderHandler
		/// </summary>
		/// <returns>The gender of entityInstance.</returns>		
		public GenderType GetGenderValue(LocalEntityInstance ei)
		{
			GenderType genderType;
			// An uncertain value is never read; the default gender is used instead.
			if ((m_GenderAttribute != null) && (!m_GenderAttribute.IsUncertain(ei)))
			{
				genderType = GenderType.GetGender((String)m_GenderAttribute.GetValue(ei));
				// Text that GetGender maps to GENERIC falls back to the default, so a handler that
				// defaults to MALE never yields GENERIC here.
				if (genderType == GenderType.GENERIC)
				{
					genderType = m_DefaultGender;
				}
			}
			else
			{
				genderType = m_DefaultGender;
			}


			return genderType;
		}
	}
}
