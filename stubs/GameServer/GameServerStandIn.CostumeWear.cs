// Stand-in for the game server: a costume put on or taken off an avatar (the worn costume's group kept with the avatar and
// sent in its AvatarInfo); answered from GameState in the protocol's JSON shape.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    sealed partial class AvatarRecord
    {
        // The costume group the avatar wears (costume code bits 8..23), 0 for none.
        public short CostumeGroup;
    }

    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] costumeWearRoutes =
        {
            ("PUT", "/game/accounts/{account}/avatars/{avatar}/costume", WearCostume),
        };

        // EquipCostumeResult: costume_code 0 takes the worn costume off; another must be one the account owns, of the avatar's
        // job (costume_table job_type; the player code's job in bits 16..23). The code worn is answered.
        static object WearCostume(Call c)
        {
            AccountRecord a = c.Own();
            AvatarRecord avatar = c.Avatar();
            uint code = (uint)c.Number(c.Field("costume_code"));
            if (code != 0)
            {
                if (!a.Costumes.Any(x => (uint)x["itemCode"] == code))
                    throw new Refusal(400, GameErrors.CostumeNotOwned);
                var row = Table("tables/costume_table", "costume_template").FirstOrDefault(r => (uint)r.Attribute("costume_code") == code);
                if (row == null || (int)row.Attribute("job_type") != (int)((avatar.PlayerCode >> 16) & 0xff))
                    throw new Refusal(400, GameErrors.CostumeNotForJob);
            }
            avatar.CostumeGroup = (short)((code >> 8) & 0xffff);
            return new { costume_code = code };
        }
    }
}
