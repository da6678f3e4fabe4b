/*
 * Builds the request and response packets for the avatar garage: reading its contents, putting
 * items in, taking items out and moving items from the shop box. GameConnection.MakeFullPacket
 * asks each request for its packetType for the header and then calls WriteRequestBody for the
 * body. The put and take-out requests share AvatarGarageMoveItemRequestPacket, whose subclass
 * constructors call Init so that the item list is set before serialization. Each response fills
 * its private fields in ReadResponse and exposes them through read-only properties.
 */
using UnityEngine;

namespace AvatarGarage
{
    // アバタガレージ情報要求パケット
    public class AvatarGarageGetInfoRequestPacket : RequestPacket
    {
        /// <summary>
        /// This request has no body; the header alone identifies it.
        /// </summary>
        public AvatarGarageGetInfoRequestPacket()
        {
        }

        public PacketType packetType
        {
            get { return PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO; }
        }

        public void WriteRequestBody(BinaryOutputStream request)
        {
        }
    }


    /// <summary>
    /// 入出庫時のアイテム情報
    /// </summary>
    public struct AvatarInventoryRequestInfo
    {
        /// <summary>
        /// Both fields are readonly and can only be set through the constructor.
        /// </summary>
        public readonly long item_uid;
        public readonly int move_count;

        public AvatarInventoryRequestInfo(long item_uid, int move_count)
        {
            this.item_uid = item_uid;
            this.move_count = move_count;
        }
    }

    /// <summary>
    /// アバターガレージの入庫出庫要求
    /// </summary>
    public abstract class AvatarGarageMoveItemRequestPacket : RequestPacket
    {
        /// <summary>
        /// Abstract so that the shared WriteRequestBody can serialize the body while each subclass
        /// picks the packet type.
        /// </summary>
        public abstract PacketType packetType { get; }

        private InventoryType inventoryType;
        private AvatarInventoryRequestInfo[] infos;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected AvatarGarageMoveItemRequestPacket()
        {
        }

        /// <summary>
        /// This has to run before WriteRequestBody, which reads infos.Length; the protected
        /// constructor leaves infos unset.
        /// </summary>
        protected void Init(InventoryType inventoryType, AvatarInventoryRequestInfo[] infos)
        {
            this.inventoryType = inventoryType;
            this.infos = infos;
        }

        /// <summary>
        /// The layout is the inventory type as an int, the count as an int, then 12 bytes per item
        /// (an 8-byte uid and a 4-byte count). Two items give 4 + 4 + 24 = 32 bytes.
        /// </summary>
        public void WriteRequestBody(BinaryOutputStream request)
        {
            // 持ち物ボックス分類
            request.WriteInt((int)this.inventoryType);

            // 件数
            request.WriteInt(this.infos.Length);

            for (int i = 0; i < this.infos.Length; i++)
            {
                request.WriteLongLong(infos[i].item_uid);   // アイテム固有IDを引き渡す
                request.WriteInt(infos[i].move_count);      // 移動数
            }
        }
    }

    // アバターガレージ出庫要求パケット
    public class AvatarGarageTakeOutItemRequestPacket : AvatarGarageMoveItemRequestPacket
    {
        /// <summary>
        /// Because infos is params, a call with no items passes an empty array, and a count of 0 is
        /// written.
        /// </summary>
        public AvatarGarageTakeOutItemRequestPacket(InventoryType inventoryType, params AvatarInventoryRequestInfo[] infos)
        {
            Init(inventoryType, infos);
        }

        public override PacketType packetType
        {
            get { return PacketType.PACKET_TYPE_TAKE_OUT_AVATAR_GARAGE_ITEM; }
        }
    }

    // アバターガレージ入庫要求パケット
    public class AvatarGaragePutItemRequestPacket : AvatarGarageMoveItemRequestPacket
    {
        public AvatarGaragePutItemRequestPacket(InventoryType inventoryType, params AvatarInventoryRequestInfo[] infos)
        {
            Init(inventoryType, infos);
        }


        public override PacketType packetType
        {
            get { return PacketType.PACKET_TYPE_PUT_AVATAR_GARAGE_ITEM; }
        }
    }

    // アバターガレージショップボックスから移動パケット
    public class AvatarGarageMoveFromShopRequestPacket : RequestPacket
    {
        public AvatarGarageMoveFromShopRequestPacket()
        {
        }

        public PacketType packetType
        {
            get { return PacketType.PACKET_TYPE_MOVE_AVATAR_GARAGE_ITEM_FROM_SHOPBOX; }
        }

        public void WriteRequestBody(BinaryOutputStream request)
        {
        }
    }

    // アバタガレージ情報応答パケット
    public class AvatarGarageGetInfoResponsePacket : ResponsePacket
    {
        // 容量
        private int capacity;
        /// <summary>
        /// Starts as an empty array so that GarageItems is never null before ReadResponse runs.
        /// </summary>
        private InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[0];

        public AvatarGarageGetInfoResponsePacket()
        {
        }

        public int Capacity { get { return capacity; } }

        public InventoryListResponsePacket.Bag[] GarageItems { get { return garageItems; } }

        public override bool ReadResponse(BinaryInputStream response)
        {
            // The body is the capacity, then the item count, then one uid/number/count triple per
            // item, in the same order as the move request writes them.
            this.capacity = response.ReadInt();

            // The count read from the stream sets the array size directly, replacing any earlier
            // array.
            garageItems = new InventoryListResponsePacket.Bag[response.ReadInt()];
            for (int i = 0; i < garageItems.Length; i++)
            {
                garageItems[i].itemUniqueNo = response.ReadLongLong();
                garageItems[i].itemNo = response.ReadInt();
                garageItems[i].itemCount = response.ReadInt();
            }

            return true;
        }

        /// <summary>
        /// デバック用メッセージ
        /// </summary>
        public void ShowMemberInfo()
        {
            Debug.Log("AvatarGarage capacity:" + this.Capacity);
            foreach (var item in this.GarageItems)
            {
                Debug.Log("AvatarGarage item_uid:" + item.itemUniqueNo + " item_no:" + item.itemNo + " item_count:" + item.itemCount);
            }
        }
    }


    // アバターガレージ出庫応答パケット
    public class AvatarGarageTakeOutItemResponsePacket : ResponsePacket
    {
        private ServerApiResult result;

        public AvatarGarageTakeOutItemResponsePacket()
        {
        }

        public ServerApiResult Result { get { return this.result; } }

        public override bool ReadResponse(BinaryInputStream response)
        {

            // A plain enum cast does not check the value, so a code the enum lacks is kept as a
            // raw number.
            this.result = (ServerApiResult)response.ReadInt();

            return true;
        }
    }

    // アバターガレージ入庫応答パケット
    public class AvatarGaragePutItemResponsePacket : ResponsePacket
    {
        private ServerApiResult result;

        public AvatarGaragePutItemResponsePacket()
        {
        }

        public ServerApiResult Result { get { return this.result; } }

        public override bool ReadResponse(BinaryInputStream response)
        {

            this.result = (ServerApiResult)response.ReadInt();

            return true;
        }
    }

    // アバターガレージショップボックスから移動応答パケット
    public class AvatarGarageMoveFromShopResponsePacket : ResponsePacket
    {
        private ServerApiResult result;
        private int successCount;
        private int failedCount;
        public AvatarGarageMoveFromShopResponsePacket()
        {
        }

        public ServerApiResult Result { get { return this.result; } }
        public int SuccessCount { get { return this.successCount; } }
        public int FailedCount { get { return this.failedCount; } }

        public override bool ReadResponse(BinaryInputStream response)
        {

            this.result = (ServerApiResult)response.ReadInt();

            // The two counts are optional and read as a pair; if the stream ends after the result,
            // SuccessCount and FailedCount stay 0.
            if (!response.EndOfStream())
            {
                this.successCount = response.ReadInt();
                this.failedCount = response.ReadInt();
            }
            return true;
        }

        /// <summary>
        /// デバック用メッセージ
        /// </summary>
        public void ShowMemberInfo()
        {
            Debug.Log("AvatarGarageMoveFromShop result:" + this.Result + " SuccessCount:" + this.SuccessCount + " FailedCount:" + this.FailedCount);
        }
    }
}
