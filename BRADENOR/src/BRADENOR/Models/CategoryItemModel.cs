/*
 * Category entry that declares nothing and takes all its behaviour from SelectableItemModel.
 */
namespace BRADENOR.Models
{
    public class CategoryItemModel : SelectableItemModel
    {    
    }
}
