/*
 * XML-serialisable learner record of the loose ILR model, whose Parent is the Message it belongs
 * to. It holds the learner reference, the prior attainment and learning delivery lists, and an
 * optional HE record, and each setter raises PropertyChanged only on a real change. The child HE
 * and delivery records read LearnRefNumber from this object through their Parent, so
 * ParentRelationshipSetter must have run before those records are read.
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
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearner", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearner : AbstractLooseReadWriteModel<Message>, INotifyPropertyChanged, IParentRelationship<Message>, IParentRelationshipSetter
    {
        [XmlIgnore] // Property: name="LearnRefNumber"
        private string _learnRefNumber;
        [XmlIgnore] // Property: name="PriorAttain"
        private List<MessageLearnerPriorAttain> _priorAttain;
        [XmlIgnore] // Property: name="LearnerHE"
        private MessageLearnerLearnerHE _learnerHE;
        [XmlIgnore] // Property: name="LearningDelivery"
        private List<MessageLearnerLearningDelivery> _learningDelivery;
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
                if (this._learnRefNumber == value) {
                    return;
                }
                // string.Equals compares ordinally and case-sensitively, so "ab" and "AB" count as
                // a change and raise the event.
                if ((this._learnRefNumber == null) || (value == null) || !this._learnRefNumber.Equals(value)) {
                    this._learnRefNumber = value;
                    this.OnPropertyChanged("LearnRefNumber");
                }
            }
        }
        /// <summary>
        /// The setter is private; XmlSerializer fills this list through the getter.
        /// </summary>
        [XmlElement(ElementName="PriorAttain")]
        public List<MessageLearnerPriorAttain> PriorAttain {
            get {
                return this._priorAttain;
            }
            private set {
                if (this._priorAttain == value) {
                    return;
                }
                if ((this._priorAttain == null) || (value == null) || !this._priorAttain.SequenceEqual(value)) {
                    this._priorAttain = value;
                    this.OnPropertyChanged("PriorAttain");
                }
            }
        }
        [XmlElement(ElementName="LearnerHE")]
        public MessageLearnerLearnerHE LearnerHE {
            get {
                return this._learnerHE;
            }
            set {
                if (this._learnerHE == value) {
                    return;
                }
                // MessageLearnerLearnerHE does not override Equals, so this is a reference test.
                // After the == check above, any other instance or null is stored and raises the
                // event.
                if ((this._learnerHE == null) || (value == null) || !this._learnerHE.Equals(value)) {
                    this._learnerHE = value;
                    this.OnPropertyChanged("LearnerHE");
                }
            }
        }
        [XmlElement(ElementName="LearningDelivery")]
        public List<MessageLearnerLearningDelivery> LearningDelivery {
            get {
                return this._learningDelivery;
            }
            private set {
                if (this._learningDelivery == value) {
                    return;
                }
                if ((this._learningDelivery == null) || (value == null) || !this._learningDelivery.SequenceEqual(value)) {
                    this._learningDelivery = value;
                    this.OnPropertyChanged("LearningDelivery");
                }
            }
        }
        #region Constructors
        public MessageLearner()
        {
            // LearnerHE is left null here, unlike the two lists, so it stays null when the XML has
            // no LearnerHE element and readers must check it.
            _priorAttain = new List<MessageLearnerPriorAttain>();
            _learningDelivery = new List<MessageLearnerLearningDelivery>();
        }
        #endregion
    }
}
