/// <summary>
/// Holds fifteen string constants, one per achievement, each named achievement_ followed by the
/// word in its trailing comment. The class is static and holds only const strings, so the values
/// are fixed at compile time and copied into any code that reads them. An assembly that references
/// them must be rebuilt to pick up a changed value.
/// </summary>
public static class GPGSIds
{
    public const string achievement_hitman = "ACHIEVEMENT_ID_HITMAN"; // hitman
    public const string achievement_cartel = "ACHIEVEMENT_ID_CARTEL"; // cartel
    public const string achievement_comrade = "ACHIEVEMENT_ID_COMRADE"; // comrade
    public const string achievement_outlaw = "ACHIEVEMENT_ID_OUTLAW"; // outlaw
    public const string achievement_don = "ACHIEVEMENT_ID_DON"; // don
    public const string achievement_blacklisted = "ACHIEVEMENT_ID_BLACKLISTED"; // blacklisted
    public const string achievement_public_enemy = "ACHIEVEMENT_ID_PUBLIC_ENEMY"; // public_enemy
    public const string achievement_blood_money = "ACHIEVEMENT_ID_BLOOD_MONEY"; // blood_money
    public const string achievement_godfather = "ACHIEVEMENT_ID_GODFATHER"; // godfather
    public const string achievement_scarface = "ACHIEVEMENT_ID_SCARFACE"; // scarface
    public const string achievement_goon = "ACHIEVEMENT_ID_GOON"; // goon
    public const string achievement_thug_life = "ACHIEVEMENT_ID_THUG_LIFE"; // thug_life
    public const string achievement_rogue = "ACHIEVEMENT_ID_ROGUE"; // rogue
    public const string achievement_butcher = "ACHIEVEMENT_ID_BUTCHER"; // butcher
    public const string achievement_mobster = "ACHIEVEMENT_ID_MOBSTER"; // mobster
}
