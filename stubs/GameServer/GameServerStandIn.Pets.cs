// Stand-in for the game server: a pet put into a slot of the pet party or taken off (the pet's partyNo and slot in its
// PetInfo), and the pets so equipped sent into battle with a stage's start; answered from GameState in the protocol's JSON shape.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static partial class GameServerStandIn
    {
        static readonly (string method, string path, Func<Call, object> answer)[] petsRoutes =
        {
            ("PUT", "/game/accounts/{account}/pets/{pet}/slot", EquipPet),
        };

        // A pet goes into slot 1 (main) or 2 (sub) of pet party 1, the one the game plays with (DialogPVP's petPartyNo); the pet
        // in that slot before leaves it. Slot -1 takes the pet off.
        static object EquipPet(Call c)
        {
            AccountRecord a = c.Own();
            JObject pet = Pet(c);
            if (!int.TryParse(c.Field("slot"), out int slot) || !int.TryParse(c.Field("party_no"), out int party)
                || slot != -1 && (slot < 1 || slot > 2 || party != 1))
                throw new Refusal(400, GameErrors.BadRequest);
            foreach (JObject other in a.Pets.Where(p => slot != -1 && (int)p["slot"] == slot))
                (other["slot"], other["partyNo"]) = (-1, -1);
            (pet["slot"], pet["partyNo"]) = (slot, slot == -1 ? -1 : party);
            return new { result = slot };
        }

        // The pets that go into battle with the avatar (a stage's start answer, PetInfo): those in the pet party's slots.
        static List<JObject> EquippedPets(Call c) => c.Own().Pets.Where(p => (int)p["slot"] > 0).ToList();
    }
}
