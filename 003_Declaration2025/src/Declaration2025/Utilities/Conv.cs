/*
 * Maps Avalonia keyboard keys to the Cyrillic letter on the same key in the Russian layout, plus
 * digits, space and hyphen. Keys missing from the table fall back to a cast of the key value.
 */
using System.Collections.Generic;
using Avalonia.Input;

namespace Declaration2025.Utilities;

public static class Conv
{
    private static readonly Dictionary<Key, char> Letters = new()
    {
        { Key.Q, 'Й' }, { Key.W, 'Ц' }, { Key.E, 'У' }, { Key.R, 'К' }, { Key.T, 'Е' }, 
        { Key.Y, 'Н' }, { Key.U, 'Г' }, { Key.I, 'Ш' }, { Key.O, 'Щ' }, { Key.P, 'З' },
        { Key.OemOpenBrackets, 'Х' }, { Key.OemCloseBrackets, 'Ъ' }, { Key.A, 'Ф' }, { Key.S, 'Ы' }, { Key.D, 'В' },
        { Key.F, 'А' }, { Key.G, 'П' }, { Key.H, 'Р' }, { Key.J, 'О' }, { Key.K, 'Л' },
        { Key.L, 'Д' }, { Key.OemSemicolon, 'Ж' }, { Key.OemQuotes, 'Э' }, { Key.Z, 'Я' }, { Key.X, 'Ч' },
        { Key.C, 'С' }, { Key.V, 'М' }, { Key.B, 'И' }, { Key.N, 'Т' }, { Key.M, 'Ь' },
        { Key.OemComma, 'Б' }, { Key.OemPeriod, 'Ю' }, { Key.OemTilde, 'Ё' },
        { Key.Subtract, '-' }, { Key.OemMinus, '-' }, { Key.Space, ' ' }, { Key.D1, '1' }, { Key.D2, '2' }, { Key.D3, '3' }, { Key.D4, '4' }, { Key.D5, '5' }, { Key.D6, '6'}, { Key.D7, '7' }, { Key.D8, '8' }, { Key.D9, '9' }, { Key.D0, '0' },
    };
    public static char Convert(Key t)
    {
        try
        {
            // The dictionary indexer throws KeyNotFoundException for an unmapped key, and the
            // catch below turns that into the fallback.
            return Letters[t];
        }
        catch (KeyNotFoundException e)
        {
            // The fallback casts the enum's numeric value to a char, not a character printed on
            // the key.
            return (char)t;
        }
    }
}
