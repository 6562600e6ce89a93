/*
 * Holds one destination-and-progression record of an XML message in memory, mapping its elements
 * to properties for XmlSerializer and raising PropertyChanged whenever a setter stores a different
 * value. Text is stored directly. The optional number is kept as a plain long plus a Specified
 * flag that the serializer reads and writes, with a nullable property over the pair. DPOutcome
 * children live in a list created at construction, and the file name is found by walking up the
 * parent chain.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearnerDestinationandProgression", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearnerDestinationandProgression : AbstractLooseReadWriteModel<Message>, INotifyPropertyChanged, IParentRelationship<Message>, IParentRelationshipSetter, IAmalgamationModel
    {
        [XmlIgnore] // Property: name="LearnRefNumber"
        private string _learnRefNumber;
        [XmlIgnore] // Property: name="ULN"
        private long _uLN;
        [XmlIgnore] // Property: name="DPOutcome"
        private List<MessageLearnerDestinationandProgressionDPOutcome> _dPOutcome;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        [XmlElement(ElementName="LearnRefNumber")]
        [MaxLength(100)]
        public string LearnRefNumber {
            get {
                return this._learnRefNumber;
            }
            set {
                // The string == compares contents, so assigning equal text, or null over null,
                // returns here with no event; any other value is stored and announced.
                if (this._learnRefNumber == value) {
                    return;
                }
                if ((this._learnRefNumber == null) || (value == null) || !this._learnRefNumber.Equals(value)) {
                    this._learnRefNumber = value;
                    this.OnPropertyChanged("LearnRefNumber");
                }
            }
        }
        #region XML serialization helper properties
        [XmlElement(ElementName="ULN")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long ULNValue {
            get {
                return this._uLN;
            }
            set {
                if (!this._uLN.Equals(value)) {
                    this._uLN = value;
                    this.OnPropertyChanged("ULNValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ULNValueSpecified { get; set; }
        [XmlIgnore]
        public long? ULN {
            get {
                if (this.ULNValueSpecified) {
                    return new long?(this.ULNValue);
                }
                return default(long?);
            }
            set {
                // Both the number and the flag are compared, so going from unset to 0 still counts
                // as a change: ULNValue stays 0 and raises nothing, the flag turns true and only
                // "ULN" is raised. Setting null stores 0 and clears the flag.
                if (!this.ULNValue.Equals(value.GetValueOrDefault()) || !this.ULNValueSpecified.Equals(value.HasValue)) {
                    this.ULNValue = value.GetValueOrDefault();
                    this.ULNValueSpecified = value.HasValue;
                    this.OnPropertyChanged("ULN");
                }
            }
        }
        #endregion
        [XmlElement(ElementName="DPOutcome")]
        public List<MessageLearnerDestinationandProgressionDPOutcome> DPOutcome {
            get {
                return this._dPOutcome;
            }
            private set {
                if (this._dPOutcome == value) {
                    return;
                }
                if ((this._dPOutcome == null) || (value == null) || !this._dPOutcome.SequenceEqual(value)) {
                    this._dPOutcome = value;
                    this.OnPropertyChanged("DPOutcome");
                }
            }
        }
        /// <summary>
        /// Has no setter and reports false for an empty list, so XmlSerializer writes no DPOutcome
        /// element then; it reads Count directly and so needs the list to be non-null.
        /// </summary>
        [XmlIgnore]
        public bool DPOutcomeSpecified { get { return DPOutcome.Count != 0; } }
        #region Constructors
        /// <summary>
        /// Creating the list here lets DPOutcomeSpecified read Count, and lets callers add items
        /// even though the setter is private.
        /// </summary>
        public MessageLearnerDestinationandProgression()
        {
            _dPOutcome = new List<MessageLearnerDestinationandProgressionDPOutcome>();
        }
        #endregion
        #region Amalgamation properties
        /// <summary>
        /// Walks two parent levels up, so both Parent and its Parent must be assigned before this
        /// is read; it is kept out of XML.
        /// </summary>
        [XmlIgnore]
        public string SourceFileName { get { return Parent.Parent.Filename; } }
        #endregion
    }
}
