using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Abstract;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite.Interface;

namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    /// <summary>
    /// One outcome of a destination and progression record; only its presence is carried here.
    /// </summary>
    [Serializable, GeneratedCode("XmlSchemaClassGenerator", "2.0.373.0"), DebuggerStepThrough, DesignerCategory("code"), XmlType("MessageLearnerDestinationandProgressionDPOutcome", Namespace="BELBEFEN/ILR/2020-21", AnonymousType=true)]
    public class MessageLearnerDestinationandProgressionDPOutcome : AbstractLooseReadWriteModel<MessageLearnerDestinationandProgression>, IParentRelationship<MessageLearnerDestinationandProgression>, IParentRelationshipSetter
    {
    }
}
