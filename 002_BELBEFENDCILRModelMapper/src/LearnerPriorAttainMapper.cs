using BELBEFEN.DC.ILR.Model.Mapper.Abstract;

namespace BELBEFEN.DC.ILR.Model.Mapper
{
    public class LearnerPriorAttainMapper : AbstractModelMapper<ILR.Model.Loose.MessageLearnerPriorAttain, MessageLearnerPriorAttain>
    {
        protected override MessageLearnerPriorAttain MapModel(Model.Loose.MessageLearnerPriorAttain model)
        {
            return new MessageLearnerPriorAttain()
            {
                PriorLevel = (int)model.PriorLevel,
                DateLevelApp = model.DateLevelApp
            };
        }
    }
}
