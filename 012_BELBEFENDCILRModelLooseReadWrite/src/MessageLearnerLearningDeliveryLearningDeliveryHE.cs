/*
 * Holds the higher-education fields of one learning delivery in memory as an XmlSerializer-mapped
 * object that raises PropertyChanged when a setter stores a different value. Text fields are held
 * as strings with a MaxLength annotation. Each numeric field is held as a plain long or decimal
 * plus a Specified flag, and a nullable property over the pair is the one callers normally use.
 * When reading XML, the serializer fills the plain value and sets the flag if the element is
 * present; when writing, it leaves out elements whose flag is false. Two read-only properties
 * fetch the source file name and the learner reference from ancestors.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearnerLearningDeliveryLearningDeliveryHE", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearnerLearningDeliveryLearningDeliveryHE : AbstractLooseReadWriteModel<MessageLearnerLearningDelivery>, INotifyPropertyChanged, IParentRelationship<MessageLearnerLearningDelivery>, IParentRelationshipSetter, IAmalgamationModel
    {
        [XmlIgnore] // Property: name="NUMHUS"
        private string _nUMHUS;
        [XmlIgnore] // Property: name="SSN"
        private string _sSN;
        [XmlIgnore] // Property: name="QUALENT3"
        private string _qUALENT3;
        /// <summary>
        /// For each numeric backing field, the stored number matters to callers only while the
        /// matching ...ValueSpecified flag is true; otherwise the nullable property hides it and
        /// returns null.
        /// </summary>
        [XmlIgnore] // Property: name="SOC2000"
        private long _sOC2000;
        [XmlIgnore] // Property: name="SEC"
        private long _sEC;
        [XmlIgnore] // Property: name="UCASAPPID"
        private string _uCASAPPID;
        [XmlIgnore] // Property: name="TYPEYR"
        private long _tYPEYR;
        [XmlIgnore] // Property: name="MODESTUD"
        private long _mODESTUD;
        [XmlIgnore] // Property: name="FUNDLEV"
        private long _fUNDLEV;
        [XmlIgnore] // Property: name="FUNDCOMP"
        private long _fUNDCOMP;
        [XmlIgnore] // Property: name="STULOAD"
        private decimal _sTULOAD;
        [XmlIgnore] // Property: name="YEARSTU"
        private long _yEARSTU;
        [XmlIgnore] // Property: name="MSTUFEE"
        private long _mSTUFEE;
        [XmlIgnore] // Property: name="PCOLAB"
        private decimal _pCOLAB;
        [XmlIgnore] // Property: name="PCFLDCS"
        private decimal _pCFLDCS;
        [XmlIgnore] // Property: name="PCSLDCS"
        private decimal _pCSLDCS;
        [XmlIgnore] // Property: name="PCTLDCS"
        private decimal _pCTLDCS;
        [XmlIgnore] // Property: name="SPECFEE"
        private long _sPECFEE;
        [XmlIgnore] // Property: name="NETFEE"
        private long _nETFEE;
        [XmlIgnore] // Property: name="GROSSFEE"
        private long _gROSSFEE;
        [XmlIgnore] // Property: name="DOMICILE"
        private string _dOMICILE;
        [XmlIgnore] // Property: name="ELQ"
        private long _eLQ;
        [XmlIgnore] // Property: name="HEPostCode"
        private string _hEPostCode;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event synchronously on the caller's thread, reading the delegate once through
        /// ?. so nothing is called when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// MaxLength(1000) is only an annotation: this setter stores a longer string unchanged, and
        /// only a validator that reads the attribute would reject it.
        /// </summary>
        [XmlElement(ElementName="NUMHUS")]
        [MaxLength(1000)]
        public string NUMHUS {
            get {
                return this._nUMHUS;
            }
            set {
                if (this._nUMHUS == value) {
                    return;
                }
                // Reached only with a different value; replacing text with null, or null with
                // text, both count, so clearing a field also notifies listeners.
                if ((this._nUMHUS == null) || (value == null) || !this._nUMHUS.Equals(value)) {
                    this._nUMHUS = value;
                    this.OnPropertyChanged("NUMHUS");
                }
            }
        }
        [XmlElement(ElementName="SSN")]
        [MaxLength(1000)]
        public string SSN {
            get {
                return this._sSN;
            }
            set {
                if (this._sSN == value) {
                    return;
                }
                if ((this._sSN == null) || (value == null) || !this._sSN.Equals(value)) {
                    this._sSN = value;
                    this.OnPropertyChanged("SSN");
                }
            }
        }
        [XmlElement(ElementName="QUALENT3")]
        [MaxLength(1000)]
        public string QUALENT3 {
            get {
                return this._qUALENT3;
            }
            set {
                if (this._qUALENT3 == value) {
                    return;
                }
                if ((this._qUALENT3 == null) || (value == null) || !this._qUALENT3.Equals(value)) {
                    this._qUALENT3 = value;
                    this.OnPropertyChanged("QUALENT3");
                }
            }
        }
        #region XML serialization helper properties
        /// <summary>
        /// This is the member XmlSerializer actually reads and writes, under the element name
        /// SOC2000, and it is hidden from editor listings. Assigning it directly does not touch
        /// SOC2000ValueSpecified, so after SOC2000Value = 7 alone, SOC2000 still returns null and
        /// the element is not written.
        /// </summary>
        [XmlElement(ElementName="SOC2000")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long SOC2000Value {
            get {
                return this._sOC2000;
            }
            set {
                // long.Equals compares by value; only a different number is stored, and the event
                // names "SOC2000Value", not "SOC2000".
                if (!this._sOC2000.Equals(value)) {
                    this._sOC2000 = value;
                    this.OnPropertyChanged("SOC2000Value");
                }
            }
        }
        /// <summary>
        /// XmlSerializer pairs this flag with SOC2000Value because its name is that member's name
        /// plus Specified. It sets the flag true when the element is read, and leaves the element
        /// out on write while the flag is false. Setting it raises no event.
        /// </summary>
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SOC2000ValueSpecified { get; set; }
        [XmlIgnore]
        public long? SOC2000 {
            // The flag alone decides the result: a number left over after the flag was cleared is
            // hidden, and null is returned.
            get {
                if (this.SOC2000ValueSpecified) {
                    return new long?(this.SOC2000Value);
                }
                return default(long?);
            }
            set {
                // Worked case: from SOC2000 = 5, assigning null gives GetValueOrDefault() = 0,
                // which differs from 5. SOC2000Value becomes 0 and raises "SOC2000Value", the flag
                // becomes false, and then "SOC2000" is raised, two events in all.
                if (!this.SOC2000Value.Equals(value.GetValueOrDefault()) || !this.SOC2000ValueSpecified.Equals(value.HasValue)) {
                    // The value is written before the flag, so a handler of the "SOC2000Value"
                    // event raised here still sees the old flag.
                    this.SOC2000Value = value.GetValueOrDefault();
                    this.SOC2000ValueSpecified = value.HasValue;
                    this.OnPropertyChanged("SOC2000");
                }
            }
        }
        /// <summary>
        /// Keeps whatever the serializer read even after the flag is cleared, so check SEC rather
        /// than SECValue to learn whether the element is present.
        /// </summary>
        [XmlElement(ElementName="SEC")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long SECValue {
            get {
                return this._sEC;
            }
            set {
                if (!this._sEC.Equals(value)) {
                    this._sEC = value;
                    this.OnPropertyChanged("SECValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SECValueSpecified { get; set; }
        [XmlIgnore]
        public long? SEC {
            get {
                if (this.SECValueSpecified) {
                    return new long?(this.SECValue);
                }
                return default(long?);
            }
            set {
                if (!this.SECValue.Equals(value.GetValueOrDefault()) || !this.SECValueSpecified.Equals(value.HasValue)) {
                    this.SECValue = value.GetValueOrDefault();
                    this.SECValueSpecified = value.HasValue;
                    this.OnPropertyChanged("SEC");
                }
            }
        }
        #endregion
        /// <summary>
        /// Held as text, so characters such as leading zeros in the XML are kept exactly as read.
        /// </summary>
        [XmlElement(ElementName="UCASAPPID")]
        [MaxLength(1000)]
        public string UCASAPPID {
            get {
                return this._uCASAPPID;
            }
            set {
                if (this._uCASAPPID == value) {
                    return;
                }
                if ((this._uCASAPPID == null) || (value == null) || !this._uCASAPPID.Equals(value)) {
                    this._uCASAPPID = value;
                    this.OnPropertyChanged("UCASAPPID");
                }
            }
        }
        #region XML serialization helper properties
        [XmlElement(ElementName="TYPEYR")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long TYPEYRValue {
            get {
                return this._tYPEYR;
            }
            set {
                if (!this._tYPEYR.Equals(value)) {
                    this._tYPEYR = value;
                    this.OnPropertyChanged("TYPEYRValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TYPEYRValueSpecified { get; set; }
        [XmlIgnore]
        public long? TYPEYR {
            get {
                if (this.TYPEYRValueSpecified) {
                    return new long?(this.TYPEYRValue);
                }
                return default(long?);
            }
            set {
                // Worked case: TYPEYR is unset and TYPEYRValue is 0. Assigning TYPEYR = 0 leaves
                // the number equal, so no "TYPEYRValue" event is raised, but the flag differs. The
                // flag becomes true, only "TYPEYR" is raised, and the element is then written as
                // 0.
                if (!this.TYPEYRValue.Equals(value.GetValueOrDefault()) || !this.TYPEYRValueSpecified.Equals(value.HasValue)) {
                    this.TYPEYRValue = value.GetValueOrDefault();
                    this.TYPEYRValueSpecified = value.HasValue;
                    this.OnPropertyChanged("TYPEYR");
                }
            }
        }
        /// <summary>
        /// EditorBrowsable(Never) only hides this from editor completion lists; it stays public
        /// because XmlSerializer maps public members.
        /// </summary>
        [XmlElement(ElementName="MODESTUD")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long MODESTUDValue {
            get {
                return this._mODESTUD;
            }
            set {
                if (!this._mODESTUD.Equals(value)) {
                    this._mODESTUD = value;
                    this.OnPropertyChanged("MODESTUDValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MODESTUDValueSpecified { get; set; }
        [XmlIgnore]
        public long? MODESTUD {
            get {
                if (this.MODESTUDValueSpecified) {
                    return new long?(this.MODESTUDValue);
                }
                return default(long?);
            }
            set {
                // Assigning the same non-null value again, for example 2 and then 2, fails both
                // comparisons and raises nothing.
                if (!this.MODESTUDValue.Equals(value.GetValueOrDefault()) || !this.MODESTUDValueSpecified.Equals(value.HasValue)) {
                    this.MODESTUDValue = value.GetValueOrDefault();
                    this.MODESTUDValueSpecified = value.HasValue;
                    this.OnPropertyChanged("MODESTUD");
                }
            }
        }
        [XmlElement(ElementName="FUNDLEV")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long FUNDLEVValue {
            get {
                return this._fUNDLEV;
            }
            set {
                if (!this._fUNDLEV.Equals(value)) {
                    this._fUNDLEV = value;
                    this.OnPropertyChanged("FUNDLEVValue");
                }
            }
        }
        /// <summary>
        /// The setter is public so XmlSerializer can set it while reading. Code may also set it
        /// directly, but then no event is raised, and FUNDLEV jumps from null to whatever
        /// FUNDLEVValue holds.
        /// </summary>
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FUNDLEVValueSpecified { get; set; }
        [XmlIgnore]
        public long? FUNDLEV {
            get {
                if (this.FUNDLEVValueSpecified) {
                    return new long?(this.FUNDLEVValue);
                }
                return default(long?);
            }
            set {
                if (!this.FUNDLEVValue.Equals(value.GetValueOrDefault()) || !this.FUNDLEVValueSpecified.Equals(value.HasValue)) {
                    this.FUNDLEVValue = value.GetValueOrDefault();
                    this.FUNDLEVValueSpecified = value.HasValue;
                    this.OnPropertyChanged("FUNDLEV");
                }
            }
        }
        [XmlElement(ElementName="FUNDCOMP")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long FUNDCOMPValue {
            get {
                return this._fUNDCOMP;
            }
            set {
                if (!this._fUNDCOMP.Equals(value)) {
                    this._fUNDCOMP = value;
                    this.OnPropertyChanged("FUNDCOMPValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FUNDCOMPValueSpecified { get; set; }
        [XmlIgnore]
        public long? FUNDCOMP {
            // new long?(...) wraps the stored number, while default(long?) is null rather than 0,
            // so an absent element and a 0 can be told apart.
            get {
                if (this.FUNDCOMPValueSpecified) {
                    return new long?(this.FUNDCOMPValue);
                }
                return default(long?);
            }
            set {
                if (!this.FUNDCOMPValue.Equals(value.GetValueOrDefault()) || !this.FUNDCOMPValueSpecified.Equals(value.HasValue)) {
                    this.FUNDCOMPValue = value.GetValueOrDefault();
                    this.FUNDCOMPValueSpecified = value.HasValue;
                    this.OnPropertyChanged("FUNDCOMP");
                }
            }
        }
        [XmlElement(ElementName="STULOAD")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public decimal STULOADValue {
            get {
                return this._sTULOAD;
            }
            set {
                // decimal.Equals compares numeric value and ignores scale. With 1.0 stored,
                // assigning 1.00 counts as equal, so the stored 1.0 and its written form are kept
                // and no event is raised.
                if (!this._sTULOAD.Equals(value)) {
                    this._sTULOAD = value;
                    this.OnPropertyChanged("STULOADValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool STULOADValueSpecified { get; set; }
        [XmlIgnore]
        public decimal? STULOAD {
            get {
                if (this.STULOADValueSpecified) {
                    return new decimal?(this.STULOADValue);
                }
                return default(decimal?);
            }
            set {
                // Passing null stores 0m, not the previous amount, so a later direct
                // STULOADValueSpecified = true would show 0 rather than the old amount.
                if (!this.STULOADValue.Equals(value.GetValueOrDefault()) || !this.STULOADValueSpecified.Equals(value.HasValue)) {
                    this.STULOADValue = value.GetValueOrDefault();
                    this.STULOADValueSpecified = value.HasValue;
                    this.OnPropertyChanged("STULOAD");
                }
            }
        }
        [XmlElement(ElementName="YEARSTU")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long YEARSTUValue {
            get {
                return this._yEARSTU;
            }
            set {
                if (!this._yEARSTU.Equals(value)) {
                    this._yEARSTU = value;
                    this.OnPropertyChanged("YEARSTUValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool YEARSTUValueSpecified { get; set; }
        [XmlIgnore]
        public long? YEARSTU {
            get {
                if (this.YEARSTUValueSpecified) {
                    return new long?(this.YEARSTUValue);
                }
                return default(long?);
            }
            set {
                if (!this.YEARSTUValue.Equals(value.GetValueOrDefault()) || !this.YEARSTUValueSpecified.Equals(value.HasValue)) {
                    this.YEARSTUValue = value.GetValueOrDefault();
                    this.YEARSTUValueSpecified = value.HasValue;
                    this.OnPropertyChanged("YEARSTU");
                }
            }
        }
        [XmlElement(ElementName="MSTUFEE")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long MSTUFEEValue {
            get {
                return this._mSTUFEE;
            }
            set {
                // Setting this directly to a new number raises "MSTUFEEValue" only; listeners
                // watching "MSTUFEE" are not told, even though MSTUFEE's result may change.
                if (!this._mSTUFEE.Equals(value)) {
                    this._mSTUFEE = value;
                    this.OnPropertyChanged("MSTUFEEValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool MSTUFEEValueSpecified { get; set; }
        [XmlIgnore]
        public long? MSTUFEE {
            get {
                if (this.MSTUFEEValueSpecified) {
                    return new long?(this.MSTUFEEValue);
                }
                return default(long?);
            }
            set {
                if (!this.MSTUFEEValue.Equals(value.GetValueOrDefault()) || !this.MSTUFEEValueSpecified.Equals(value.HasValue)) {
                    // Through this setter the value and flag change together, so MSTUFEE reads
                    // back exactly what was assigned.
                    this.MSTUFEEValue = value.GetValueOrDefault();
                    this.MSTUFEEValueSpecified = value.HasValue;
                    this.OnPropertyChanged("MSTUFEE");
                }
            }
        }
        /// <summary>
        /// Held as decimal rather than long, so fractional amounts survive reading and writing; the
        /// same value-and-flag pairing as the long fields applies.
        /// </summary>
        [XmlElement(ElementName="PCOLAB")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public decimal PCOLABValue {
            get {
                return this._pCOLAB;
            }
            set {
                if (!this._pCOLAB.Equals(value)) {
                    this._pCOLAB = value;
                    this.OnPropertyChanged("PCOLABValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool PCOLABValueSpecified { get; set; }
        [XmlIgnore]
        public decimal? PCOLAB {
            get {
                if (this.PCOLABValueSpecified) {
                    return new decimal?(this.PCOLABValue);
                }
                return default(decimal?);
            }
            set {
                if (!this.PCOLABValue.Equals(value.GetValueOrDefault()) || !this.PCOLABValueSpecified.Equals(value.HasValue)) {
                    this.PCOLABValue = value.GetValueOrDefault();
                    this.PCOLABValueSpecified = value.HasValue;
                    this.OnPropertyChanged("PCOLAB");
                }
            }
        }
        [XmlElement(ElementName="PCFLDCS")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public decimal PCFLDCSValue {
            get {
                return this._pCFLDCS;
            }
            set {
                if (!this._pCFLDCS.Equals(value)) {
                    this._pCFLDCS = value;
                    this.OnPropertyChanged("PCFLDCSValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool PCFLDCSValueSpecified { get; set; }
        [XmlIgnore]
        public decimal? PCFLDCS {
            get {
                if (this.PCFLDCSValueSpecified) {
                    return new decimal?(this.PCFLDCSValue);
                }
                return default(decimal?);
            }
            set {
                // Each field has its own flag, so PCFLDCS can be null while PCSLDCS holds a
                // number; no setter reads or adjusts another field.
                if (!this.PCFLDCSValue.Equals(value.GetValueOrDefault()) || !this.PCFLDCSValueSpecified.Equals(value.HasValue)) {
                    this.PCFLDCSValue = value.GetValueOrDefault();
                    this.PCFLDCSValueSpecified = value.HasValue;
                    this.OnPropertyChanged("PCFLDCS");
                }
            }
        }
        [XmlElement(ElementName="PCSLDCS")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public decimal PCSLDCSValue {
            get {
                return this._pCSLDCS;
            }
            set {
                if (!this._pCSLDCS.Equals(value)) {
                    this._pCSLDCS = value;
                    this.OnPropertyChanged("PCSLDCSValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool PCSLDCSValueSpecified { get; set; }
        [XmlIgnore]
        public decimal? PCSLDCS {
            get {
                if (this.PCSLDCSValueSpecified) {
                    return new decimal?(this.PCSLDCSValue);
                }
                return default(decimal?);
            }
            set {
                if (!this.PCSLDCSValue.Equals(value.GetValueOrDefault()) || !this.PCSLDCSValueSpecified.Equals(value.HasValue)) {
                    this.PCSLDCSValue = value.GetValueOrDefault();
                    this.PCSLDCSValueSpecified = value.HasValue;
                    this.OnPropertyChanged("PCSLDCS");
                }
            }
        }
        [XmlElement(ElementName="PCTLDCS")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public decimal PCTLDCSValue {
            get {
                return this._pCTLDCS;
            }
            set {
                if (!this._pCTLDCS.Equals(value)) {
                    this._pCTLDCS = value;
                    this.OnPropertyChanged("PCTLDCSValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool PCTLDCSValueSpecified { get; set; }
        [XmlIgnore]
        public decimal? PCTLDCS {
            get {
                if (this.PCTLDCSValueSpecified) {
                    return new decimal?(this.PCTLDCSValue);
                }
                return default(decimal?);
            }
            set {
                if (!this.PCTLDCSValue.Equals(value.GetValueOrDefault()) || !this.PCTLDCSValueSpecified.Equals(value.HasValue)) {
                    this.PCTLDCSValue = value.GetValueOrDefault();
                    this.PCTLDCSValueSpecified = value.HasValue;
                    this.OnPropertyChanged("PCTLDCS");
                }
            }
        }
        [XmlElement(ElementName="SPECFEE")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long SPECFEEValue {
            get {
                return this._sPECFEE;
            }
            set {
                if (!this._sPECFEE.Equals(value)) {
                    this._sPECFEE = value;
                    this.OnPropertyChanged("SPECFEEValue");
                }
            }
        }
        /// <summary>
        /// Like every flag here, it has no backing field or event of its own. Its default is false,
        /// so a new object writes none of the numeric elements until they are set.
        /// </summary>
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SPECFEEValueSpecified { get; set; }
        [XmlIgnore]
        public long? SPECFEE {
            get {
                if (this.SPECFEEValueSpecified) {
                    return new long?(this.SPECFEEValue);
                }
                return default(long?);
            }
            set {
                if (!this.SPECFEEValue.Equals(value.GetValueOrDefault()) || !this.SPECFEEValueSpecified.Equals(value.HasValue)) {
                    this.SPECFEEValue = value.GetValueOrDefault();
                    this.SPECFEEValueSpecified = value.HasValue;
                    this.OnPropertyChanged("SPECFEE");
                }
            }
        }
        [XmlElement(ElementName="NETFEE")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long NETFEEValue {
            get {
                return this._nETFEE;
            }
            set {
                if (!this._nETFEE.Equals(value)) {
                    this._nETFEE = value;
                    this.OnPropertyChanged("NETFEEValue");
                }
            }
        }
        /// <summary>
        /// While this flag is false, NETFEEValue still holds 0 or its last number, but the NETFEE
        /// element is left out of written XML and NETFEE reads null.
        /// </summary>
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool NETFEEValueSpecified { get; set; }
        [XmlIgnore]
        public long? NETFEE {
            get {
                if (this.NETFEEValueSpecified) {
                    return new long?(this.NETFEEValue);
                }
                return default(long?);
            }
            set {
                if (!this.NETFEEValue.Equals(value.GetValueOrDefault()) || !this.NETFEEValueSpecified.Equals(value.HasValue)) {
                    this.NETFEEValue = value.GetValueOrDefault();
                    this.NETFEEValueSpecified = value.HasValue;
                    this.OnPropertyChanged("NETFEE");
                }
            }
        }
        [XmlElement(ElementName="GROSSFEE")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long GROSSFEEValue {
            get {
                return this._gROSSFEE;
            }
            set {
                if (!this._gROSSFEE.Equals(value)) {
                    this._gROSSFEE = value;
                    this.OnPropertyChanged("GROSSFEEValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GROSSFEEValueSpecified { get; set; }
        [XmlIgnore]
        public long? GROSSFEE {
            get {
                if (this.GROSSFEEValueSpecified) {
                    return new long?(this.GROSSFEEValue);
                }
                return default(long?);
            }
            set {
                // GROSSFEE and NETFEE are set independently; nothing here derives one from the
                // other.
                if (!this.GROSSFEEValue.Equals(value.GetValueOrDefault()) || !this.GROSSFEEValueSpecified.Equals(value.HasValue)) {
                    this.GROSSFEEValue = value.GetValueOrDefault();
                    this.GROSSFEEValueSpecified = value.HasValue;
                    this.OnPropertyChanged("GROSSFEE");
                }
            }
        }
        #endregion
        /// <summary>
        /// Setting this to null counts as a change and raises the event, and XmlSerializer leaves a
        /// null string element out of written XML.
        /// </summary>
        [XmlElement(ElementName="DOMICILE")]
        [MaxLength(1000)]
        public string DOMICILE {
            get {
                return this._dOMICILE;
            }
            set {
                if (this._dOMICILE == value) {
                    return;
                }
                if ((this._dOMICILE == null) || (value == null) || !this._dOMICILE.Equals(value)) {
                    this._dOMICILE = value;
                    this.OnPropertyChanged("DOMICILE");
                }
            }
        }
        #region XML serialization helper properties
        [XmlElement(ElementName="ELQ")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long ELQValue {
            get {
                return this._eLQ;
            }
            set {
                if (!this._eLQ.Equals(value)) {
                    this._eLQ = value;
                    this.OnPropertyChanged("ELQValue");
                }
            }
        }
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ELQValueSpecified { get; set; }
        [XmlIgnore]
        public long? ELQ {
            get {
                if (this.ELQValueSpecified) {
                    return new long?(this.ELQValue);
                }
                return default(long?);
            }
            set {
                // Worked case: ELQ = 3 from unset sets ELQValue to 3, raising "ELQValue", then
                // sets the flag to true and raises "ELQ".
                if (!this.ELQValue.Equals(value.GetValueOrDefault()) || !this.ELQValueSpecified.Equals(value.HasValue)) {
                    this.ELQValue = value.GetValueOrDefault();
                    this.ELQValueSpecified = value.HasValue;
                    this.OnPropertyChanged("ELQ");
                }
            }
        }
        #endregion
        [XmlElement(ElementName="HEPostCode")]
        [MaxLength(1000)]
        public string HEPostCode {
            get {
                return this._hEPostCode;
            }
            set {
                // Because the comparison is by content, assigning the same postcode text from a
                // different string instance raises no event.
                if (this._hEPostCode == value) {
                    return;
                }
                if ((this._hEPostCode == null) || (value == null) || !this._hEPostCode.Equals(value)) {
                    this._hEPostCode = value;
                    this.OnPropertyChanged("HEPostCode");
                }
            }
        }
        #region Amalgamation properties
        /// <summary>
        /// Climbs four parent levels to reach the object that has Filename, so every ancestor in
        /// that chain must be set before this is read; it is kept out of XML.
        /// </summary>
        [XmlIgnore]
        public string SourceFileName { get { return Parent.Parent.Parent.Parent.Filename; } }
        /// <summary>
        /// Read-only and kept out of XML; it returns the parent delivery's current LearnRefNumber
        /// on every read rather than storing a copy.
        /// </summary>
        [XmlIgnore]
        public string LearnRefNumber { get { return Parent.LearnRefNumber; } }
        #endregion
    }
}
