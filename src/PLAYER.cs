/*
 * Data records exchanged as JSON through Newtonsoft.Json, with each property bound to a short
 * numeric key instead of its C# name. PLAYER and SOLDIER number their keys from "0", while
 * COMBO_ITEM and COMBO_PACK start at "1".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Only the key strings matter in the JSON. A property can be renamed freely, but changing or
/// reusing a key string breaks matching with existing JSON.
/// </summary>
public class PLAYER
    {
        public PLAYER() { }
        [JsonProperty("0")]
        public int Id { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, a null user_id or player_name is left out when
        /// serializing instead of being written as null.
        /// </summary>
        [JsonProperty("1", NullValueHandling = NullValueHandling.Ignore)]
        public string user_id { get; set; }
        [JsonProperty("2", NullValueHandling = NullValueHandling.Ignore)]
        public string player_name { get; set; }
        [JsonProperty("3")]
        public bool change_name_free { get; set; }
        [JsonProperty("4")]
        public int account_type { get; set; }
        [JsonProperty("5")]
        public int coin { get; set; }
        [JsonProperty("6")]
        public int dollar { get; set; }
        [JsonProperty("7")]
        public int selected_class { get; set; }
        /// <summary>
        /// Keys "8" to "17" hold the counters read by the achievement kill and rampage progress,
        /// and "6" holds the dollar amount the enhancement checks compare prices against.
        /// </summary>
        [JsonProperty("8")]
        public int kill { get; set; }
        [JsonProperty("9")]
        public int death { get; set; }
        [JsonProperty("10")]
        public int head_shot { get; set; }
        [JsonProperty("11")]
        public int grenade_kill { get; set; }
        [JsonProperty("12")]
        public int knife_kill { get; set; }
        [JsonProperty("13")]
        public int total_quit { get; set; }
        [JsonProperty("14")]
        public int double_kill { get; set; }
        [JsonProperty("15")]
        public int triple_kill { get; set; }
        [JsonProperty("16")]
        public int quadra_kill { get; set; }
        [JsonProperty("17")]
        public int penta_kill { get; set; }
        [JsonProperty("18")]
        public int ultra_kill { get; set; }
        [JsonProperty("19")]
        public int vip_level { get; set; }
        [JsonProperty("20")]
        public int last_buy_vip { get; set; }
        [JsonProperty("21")]
        public bool is_lock { get; set; }
        [JsonProperty("22")]
        public DateTime last_join_zombie_mode { get; set; }// Date, một mốc thời gian để xác nhận ngày hôm đó người chơi đã vào kẻ ác

    }
    /// <summary>
    /// Four blocks of four keys, exp, primary, secondary and character, one block per class. Each
    /// block starts at a multiple of 4: medic 0, assassin 4, tanker 8, commando 12, with
    /// equipped_grenade following at 16.
    /// </summary>
    public class SOLDIER
    {
        public SOLDIER() { }
        [JsonProperty("0")]
        public int medic_exp { get; set; }
        [JsonProperty("1")]
        public int medic_primary { get; set; }
        [JsonProperty("2")]
        public int medic_secondary { get; set; }
        [JsonProperty("3")]
        public int medic_character { get; set; }
        [JsonProperty("4")]
        public int assassin_exp { get; set; }
        [JsonProperty("5")]
        public int assassin_primary { get; set; }
        [JsonProperty("6")]
        public int assassin_secondary { get; set; }
        [JsonProperty("7")]
        public int assassin_character { get; set; }
        [JsonProperty("8")]
        public int tanker_exp { get; set; }
        [JsonProperty("9")]
        public int tanker_primary { get; set; }
        [JsonProperty("10")]
        public int tanker_secondary { get; set; }
        [JsonProperty("11")]
        public int tanker_character { get; set; }
        [JsonProperty("12")]
        public int commando_exp { get; set; }
        [JsonProperty("13")]
        public int commando_primary { get; set; }
        [JsonProperty("14")]
        public int commando_secondary { get; set; }
        [JsonProperty("15")]
        public int commando_character { get; set; }
        [JsonProperty("16")]
        public int equipped_grenade { get; set; }

    }


    public class COMBO_ITEM
    {
        public COMBO_ITEM() { }
        [JsonProperty("1")]
        public int ItemId { get; set; }
        [JsonProperty("2")]
        public int weaponCategory { get; set; }
        [JsonProperty("3")]
        public int type { get; set; }
        [JsonProperty("4")]
        public int price { get; set; }
        [JsonProperty("5")]
        public int quantity { get; set; }
    
    }
    public class COMBO_PACK
    {
        public COMBO_PACK() { }
        [JsonProperty("1")]
        public int id { get; set; }
        [JsonProperty("2")]
        public string pack_name { get; set; }
        /// <summary>
        /// Ignored by the serializer, so this string is never read from or written to JSON. Key "3"
        /// is bound to no property, and the items arrive already parsed under "5".
        /// </summary>
        [JsonIgnore]
        public string item_list_json { get; set; }
        [JsonProperty("4")]
        public string description { get; set; }
        [JsonProperty("5")]
        public List<COMBO_ITEM> item_list { get; set; }
    }
