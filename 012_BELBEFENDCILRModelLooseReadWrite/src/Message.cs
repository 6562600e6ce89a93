/*
 * XML-serialisable root of a 2020-21 ILR message, holding learners and destination and progression
 * records; its Parent is the MessageFile it came from. Each list property raises PropertyChanged
 * only when the list is replaced by one with different contents. XmlSerializer fills the lists
 * through their getters, and ParentRelationshipSetter later gives every child its Parent.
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
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("Message", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true), XmlRoot("Message", Namespace="BELBEFEN/ILR/2020-21")]
    public class Message : AbstractLooseReadWriteModel<MessageFile>, INotifyPropertyChanged, IParentRelationship<MessageFile>, IParentRelationshipSetter
    {
        [XmlIgnore] // Property: name="Learner"
        private List<MessageLearner> _learner;
        [XmlIgnore] // Property: name="LearnerDestinationandProgression"
        private List<MessageLearnerDestinationandProgression> _learnerDestinationandProgression;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call means that raising the event with no subscribers does
            // nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        [XmlElement(ElementName="Learner")]
        public List<MessageLearner> Learner {
            get {
                return this._learner;
            }
            // The setter is private because XmlSerializer adds elements to the list that the
            // getter returns, and the constructor creates that list.
            private set {
                if (this._learner == value) {
                    return;
                }
                // Replaces the list only when either side is null or the items differ. A new list
                // with equal items in the same order is dropped, the old instance is kept and no
                // event is raised.
                if ((this._learner == null) || (value == null) || !this._learner.SequenceEqual(value)) {
                    this._learner = value;
                    this.OnPropertyChanged("Learner");
                }
            }
        }
        [XmlElement(ElementName="LearnerDestinationandProgression")]
        public List<MessageLearnerDestinationandProgression> LearnerDestinationandProgression {
            get {
                return this._learnerDestinationandProgression;
            }
            private set {
                if (this._learnerDestinationandProgression == value) {
                    return;
                }
                if ((this._learnerDestinationandProgression == null) || (value == null) || !this._learnerDestinationandProgression.SequenceEqual(value)) {
                    this._learnerDestinationandProgression = value;
                    this.OnPropertyChanged("LearnerDestinationandProgression");
                }
            }
        }
        #region Constructors
        /// <summary>
        /// The lists start empty, not null, so a message with no Learner elements still yields an
        /// empty list.
        /// </summary>
        public Message()
        {
            _learner = new List<MessageLearner>();
            _learnerDestinationandProgression = new List<MessageLearnerDestinationandProgression>();
        }
        #endregion
    }
}
