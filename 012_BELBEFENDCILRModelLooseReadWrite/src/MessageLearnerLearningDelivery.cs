/*
 * Learning delivery of a learner in the loose ILR model, with the learner as Parent and an
 * optional HE part; setting the HE part raises PropertyChanged only when a different object is
 * assigned.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearnerLearningDelivery", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearnerLearningDelivery : AbstractLooseReadWriteModel<MessageLearner>, INotifyPropertyChanged, IParentRelationship<MessageLearner>, IParentRelationshipSetter
    {
        [XmlIgnore] // Property: name="LearningDeliveryHE"
        private MessageLearnerLearningDeliveryLearningDeliveryHE _learningDeliveryHE;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// No constructor sets this, so it is null when the XML lacks a LearningDeliveryHE element.
        /// </summary>
        [XmlElement(ElementName="LearningDeliveryHE")]
        public MessageLearnerLearningDeliveryLearningDeliveryHE LearningDeliveryHE {
            get {
                return this._learningDeliveryHE;
            }
            set {
                if (this._learningDeliveryHE == value) {
                    return;
                }
                // The HE type has no Equals override, so this compares references and a different
                // instance is always stored.
                if ((this._learningDeliveryHE == null) || (value == null) || !this._learningDeliveryHE.Equals(value)) {
                    this._learningDeliveryHE = value;
                    this.OnPropertyChanged("LearningDeliveryHE");
                }
            }
        }
        #region Amalgamation properties
        [XmlIgnore]
        public string LearnRefNumber { get { return Parent.LearnRefNumber; } }
        #endregion
    }
}
