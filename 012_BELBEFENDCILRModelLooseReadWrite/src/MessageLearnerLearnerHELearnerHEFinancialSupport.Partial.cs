namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
    using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

    [GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.0.373.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute("MessageLearnerLearnerHELearnerHEFinancialSupport", AnonymousType = true, Namespace = "BELBEFEN/ILR/2020-21")]
    public class MessageLearnerLearnerHELearnerHEFinancialSupport : AbstractLooseReadWriteModel<MessageLearnerLearnerHE>, INotifyPropertyChanged, IParentRelationship<MessageLearnerLearnerHE>, IParentRelationshipSetter, IAmalgamationModel
    {
        [XmlIgnore]
        private long _fINTYPE;

        [XmlIgnore]
        private long _fINAMOUNT;

        public MessageLearnerLearnerHELearnerHEFinancialSupport()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElementAttribute("FINTYPE")]
        public long FINTYPEValue
        {
            get
            {
                return _fINTYPE;
            }
            set
            {
                if (!_fINTYPE.Equals(value))
                {
                    _fINTYPE = value;
                    OnPropertyChanged("FINTYPEValue");
                }
            }
        }

        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FINTYPEValueSpecified { get; set; }

        [XmlIgnore]
        public long? FINTYPE
        {
            get
            {
                if (FINTYPEValueSpecified)
                {
                    return FINTYPEValue;
                }

                return null;
            }
            set
            {
                if (!FINTYPEValue.Equals(value.GetValueOrDefault()) || !FINTYPEValueSpecified.Equals(value.HasValue))
                {
                    FINTYPEValue = value.GetValueOrDefault();
                    FINTYPEValueSpecified = value.HasValue;
                    OnPropertyChanged("FINTYPE");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlElementAttribute("FINAMOUNT")]
        public long FINAMOUNTValue
        {
            get
            {
                return _fINAMOUNT;
            }
            set
            {
                if (!_fINAMOUNT.Equals(value))
                {
                    _fINAMOUNT = value;
                    OnPropertyChanged("FINAMOUNTValue");
                }
            }
        }

        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FINAMOUNTValueSpecified { get; set; }

        [XmlIgnore]
        public long? FINAMOUNT
        {
            get
            {
                if (FINAMOUNTValueSpecified)
                {
                    return FINAMOUNTValue;
                }

                return null;
            }
            set
            {
                if (!FINAMOUNTValue.Equals(value.GetValueOrDefault()) || !FINAMOUNTValueSpecified.Equals(value.HasValue))
                {
                    FINAMOUNTValue = value.GetValueOrDefault();
                    FINAMOUNTValueSpecified = value.HasValue;
                    OnPropertyChanged("FINAMOUNT");
                }
            }
        }

        [XmlIgnore]
        public string SourceFileName
        {
            get
            {
                return Parent.Parent.Parent.Parent.Filename;
            }
        }

        [XmlIgnore]
        public string LearnRefNumber
        {
            get
            {
                return Parent.LearnRefNumber;
            }
        }
    }
}
