/*
 * Map passes its argument straight to MapModel, which each subclass implements.
 */
namespace BELBEFEN.DC.ILR.Model.Mapper.Abstract
{
    public abstract class AbstractModelMapper<TFrom, TTo>
    {
        public TTo Map(TFrom model)
        {
            return MapModel(model);
        }

        protected abstract TTo MapModel(TFrom model);
    }
}
