/*
 * Stock items are added in two steps that a caller makes separately. InsertInventoryLineCustom
 * copies an InventoryData field for field into a new Inventory row.
 * InsertInventoryWarehouseLineCustom records the item's OnHandQty against one warehouse in an
 * InventoryWarehouse row. Each method opens its own data context and commits before returning, so
 * the two inserts are separate transactions, and a failure of the second leaves the first row in
 * place.
 */
namespace MelvinixDataLib
{
    public static class InventoryDLLINQ
    {
        /// <summary>
        /// A stock item as entered; ItemCode becomes the Inventory row's PartNumber.
        /// </summary>
        public class InventoryData
        {
            public string ItemCode { get; set; }
            public string Barcode { get; set; }
            public string Description { get; set; }
            public string InventoryCategory { get; set; }
            public string InventoryGroup { get; set; }
            public string InventoryType { get; set; }
            public bool Active { get; set; }
            public bool IsWholesale { get; set; }
            public bool NotTally { get; set; }
            public double OnHandQty { get; set; }
            public double Units { get; set; }
            public double UnitCost { get; set; }
            public double UnitPrice { get; set; }
            public double StandardCost { get; set; }
            public double LastReceivedCost { get; set; }
            public string Location { get; set; }
            public string Size { get; set; }
        }

        /// <summary>
        /// PartNumber is Inventory's key and is not generated, so an ItemCode already in the table
        /// makes the database refuse the insert and SubmitChanges throw.
        /// </summary>
        public static void InsertInventoryLineCustom(InventoryData Item)
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                dc.Inventories.InsertOnSubmit(new Inventory
                {
                    PartNumber = Item.ItemCode,
                    Barcode = Item.Barcode,
                    Description = Item.Description,
                    InventoryCategory = Item.InventoryCategory,
                    InventoryGroup = Item.InventoryGroup,
                    InventoryType = Item.InventoryType,
                    Active = Item.Active,
                    IsWholesale = Item.IsWholesale,
                    NotTally = Item.NotTally,
                    OnHandQty = Item.OnHandQty,
                    Units = Item.Units,
                    UnitCost = Item.UnitCost,
                    UnitPrice = Item.UnitPrice,
                    StandardCost = Item.StandardCost,
                    LastReceivedCost = Item.LastReceivedCost,
                    Location = Item.Location,
                    Size = Item.Size,
                });
                dc.SubmitChanges();
            }
        }

        public static void InsertInventoryWarehouseLineCustom(InventoryData Item, string WareHouse)
        {
            using (MelvinixDataContext dc = new MelvinixDataContext())
            {
                // Only ItemCode and OnHandQty are read from Item; with the same Item passed to
                // both methods, the warehouse quantity equals the Inventory row's OnHandQty.
                dc.InventoryWarehouses.InsertOnSubmit(new InventoryWarehouse { PartNumber = Item.ItemCode, WareHouse = WareHouse, OnHandQty = Item.OnHandQty });
                dc.SubmitChanges();
            }
        }
    }
}
