/*
 * Bracket kinds; docking and general brackets have their own interfaces.
 */
namespace GartaVia.Steel
{
    public enum BracketType
    {
        PLAIN_BRACKET, TRIPPING_BRACKET, GENERAL_BRACKET, DOCKING_BRACKET
    }

}
