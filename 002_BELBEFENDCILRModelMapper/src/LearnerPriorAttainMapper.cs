/*
 * Converts a loose read-write prior-attainment record into a new strict-model record by copying
 * its level date and its prior level, which is explicitly cast to int.
 */
using BELBEFEN.DC.ILR.Model.Mapper.Abstract;

namespace BELBEFEN.DC.ILR.Model.Mapper
{
    public class LearnerPriorAttainMapper : AbstractModelMapper<ILR.Model.Loose.ReadWrite.MessageLearnerPriorAttain, MessageLearnerPriorAttain>
    {
        protected override MessageLearnerPriorAttain MapModel(Model.Loose.ReadWrite.MessageLearnerPriorAttain model)
        {
            return new MessageLearnerPriorAttain()
            {
                PriorLevel = (int)model.PriorLevel,
                DateLevelApp = model.DateLevelApp
            };
        }
    }
}
