namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    [System.Xml.Serialization.XmlTypeAttribute("MessageLearnerPriorAttain", AnonymousType=true, Namespace="BELBEFEN/ILR/2020-21")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.425.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public class MessageLearnerPriorAttain : BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract.AbstractLooseReadWriteModel<MessageLearner>, global::System.ComponentModel.INotifyPropertyChanged, BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface.IParentRelationship<MessageLearner>, BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface.IParentRelationshipSetter, BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface.IAmalgamationModel
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private long _priorLevel;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.DateTime _dateLevelApp;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        [System.Xml.Serialization.XmlElementAttribute("PriorLevel")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public long PriorLevelValue
        {
            get
            {
                return this._priorLevel;
            }
            set
            {
                if ((this._priorLevel.Equals(value) != true))
                {
                    this._priorLevel = value;
                    this.OnPropertyChanged("PriorLevelValue");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool PriorLevelValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public long? PriorLevel
        {
            get
            {
                if ((this.PriorLevelValueSpecified == true))
                {
                    return this.PriorLevelValue;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (((this.PriorLevelValue.Equals(value.GetValueOrDefault()) != true)
                            || (this.PriorLevelValueSpecified.Equals(value.HasValue) != true)))
                {
                    this.PriorLevelValue = value.GetValueOrDefault();
                    this.PriorLevelValueSpecified = value.HasValue;
                    this.OnPropertyChanged("PriorLevel");
                }
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DateLevelApp", DataType="date")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public System.DateTime DateLevelAppValue
        {
            get
            {
                return this._dateLevelApp;
            }
            set
            {
                if ((this._dateLevelApp.Equals(value) != true))
                {
                    this._dateLevelApp = value;
                    this.OnPropertyChanged("DateLevelAppValue");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool DateLevelAppValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.DateTime? DateLevelApp
        {
            get
            {
                if ((this.DateLevelAppValueSpecified == true))
                {
                    return this.DateLevelAppValue;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (((this.DateLevelAppValue.Equals(value.GetValueOrDefault()) != true)
                            || (this.DateLevelAppValueSpecified.Equals(value.HasValue) != true)))
                {
                    this.DateLevelAppValue = value.GetValueOrDefault();
                    this.DateLevelAppValueSpecified = value.HasValue;
                    this.OnPropertyChanged("DateLevelApp");
                }
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string SourceFileName
        {
            get
            {
                return Parent.Parent.Parent.Filename;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string LearnRefNumber
        {
            get
            {
                return Parent.LearnRefNumber;
            }
        }
    }
}
