/*
 * Optional HE record of a learner, holding its financial support entries, with the learner as
 * Parent. The constructor creates the list empty and XmlSerializer fills it through the getter.
 * LearnRefNumber is taken from the parent learner rather than stored here.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearnerLearnerHE", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearnerLearnerHE : AbstractLooseReadWriteModel<MessageLearner>, INotifyPropertyChanged, IParentRelationship<MessageLearner>, IParentRelationshipSetter
    {
        [XmlIgnore] // Property: name="LearnerHEFinancialSupport"
        private List<MessageLearnerLearnerHELearnerHEFinancialSupport> _learnerHEFinancialSupport;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        [XmlElement(ElementName="LearnerHEFinancialSupport")]
        public List<MessageLearnerLearnerHELearnerHEFinancialSupport> LearnerHEFinancialSupport {
            get {
                return this._learnerHEFinancialSupport;
            }
            private set {
                if (this._learnerHEFinancialSupport == value) {
                    return;
                }
                if ((this._learnerHEFinancialSupport == null) || (value == null) || !this._learnerHEFinancialSupport.SequenceEqual(value)) {
                    this._learnerHEFinancialSupport = value;
                    this.OnPropertyChanged("LearnerHEFinancialSupport");
                }
            }
        }
        #region Constructors
        public MessageLearnerLearnerHE()
        {
            // Empty, not null, when the XML has no financial support elements.
            _learnerHEFinancialSupport = new List<MessageLearnerLearnerHELearnerHEFinancialSupport>();
        }
        #endregion
        #region Amalgamation properties
        [XmlIgnore]
        public string LearnRefNumber { get { return Parent.LearnRefNumber; } }
        #endregion
    }
}
