using tangent.callerel.data;

namespace tangent.callerel.ui.lobby.store
{
    /// <summary>
    /// A row of a regular product list, filled with one product.
    /// </summary>
    public interface IRegularProductItem
    {
        void SetData(ProductData objData);
    }
}
