using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Avalonia.Media;
using DynamicData;

namespace Declaration2025.Utilities;

public static class ControlHandlers
{
    /// <summary>
    /// Доступные для обработки клавиши
    /// </summary>
    private static readonly HashSet<PhysicalKey> EnablePhysicalKey = new HashSet<PhysicalKey>
    {
        // Табуляция и цифры
        PhysicalKey.Tab, PhysicalKey.Digit0, PhysicalKey.Digit1, PhysicalKey.Digit2, PhysicalKey.Digit3, PhysicalKey.Digit4,
        PhysicalKey.Digit5, PhysicalKey.Digit6, PhysicalKey.Digit7, PhysicalKey.Digit8, PhysicalKey.Digit9,
        // Клавиши в цифровом блоке
        PhysicalKey.NumPad0, PhysicalKey.NumPad1, PhysicalKey.NumPad2, PhysicalKey.NumPad3, PhysicalKey.NumPad4,
        PhysicalKey.NumPad5, PhysicalKey.NumPad6, PhysicalKey.NumPad7, PhysicalKey.NumPad8, PhysicalKey.NumPad9
    };

    private static readonly HashSet<PhysicalKey> EnableSepKey = new HashSet<PhysicalKey>()
    {
        // Клавиши с разделителями
        PhysicalKey.Comma, PhysicalKey.Period, PhysicalKey.Slash, PhysicalKey.NumPadDecimal
    };

    private static readonly HashSet<PhysicalKey> RussianLettersKey = new HashSet<PhysicalKey>()
    {
        // Буквы русские
        PhysicalKey.Q, PhysicalKey.W, PhysicalKey.E, PhysicalKey.R, PhysicalKey.T, PhysicalKey.Y,
        PhysicalKey.U, PhysicalKey.I, PhysicalKey.O, PhysicalKey.P, PhysicalKey.BracketLeft,
        PhysicalKey.BracketRight, PhysicalKey.A, PhysicalKey.S, PhysicalKey.D, PhysicalKey.F, PhysicalKey.G,
        PhysicalKey.H, PhysicalKey.J, PhysicalKey.K, PhysicalKey.L, PhysicalKey.Semicolon, PhysicalKey.Quote,
        PhysicalKey.Z, PhysicalKey.X, PhysicalKey.C, PhysicalKey.V, PhysicalKey.B, PhysicalKey.N,
        PhysicalKey.M, PhysicalKey.Comma, PhysicalKey.Period
    };

    /// <summary>
    /// Преобразует физическую клавишу в русскую букву
    /// </summary>
    /// <param name="val">Входная физическа клавиша</param>
    /// <returns>Возвращает русскую букву</returns>
    private static string PhysicalKeyToRussianLetter(PhysicalKey val)
    {
        switch (val)
        {
            case PhysicalKey.Q:
                return "Й";
            case PhysicalKey.W:
                return "Ц";
            case PhysicalKey.E:
                return "У";
            case PhysicalKey.R:
                return "К";
            case PhysicalKey.T:
                return "Е";
            case PhysicalKey.Y:
                return "Н";
            case PhysicalKey.U:
                return "Г";
            case PhysicalKey.I:
                return "Ш";
            case PhysicalKey.O:
                return "Щ";
            case PhysicalKey.P:
                return "З";
            case PhysicalKey.BracketLeft:
                return "Х";
            case PhysicalKey.BracketRight:
                return "Ъ";
            case PhysicalKey.A:
                return "Ф";
            case PhysicalKey.S:
                return "Ы";
            case PhysicalKey.D:
                return "В";
            case PhysicalKey.F:
                return "А";
            case PhysicalKey.G:
                return "П";
            case PhysicalKey.H:
                return "Р";
            case PhysicalKey.J:
                return "О";
            case PhysicalKey.K:
                return "Л";
            case PhysicalKey.L:
                return "Д";
            case PhysicalKey.Semicolon:
                return "Ж";
            case PhysicalKey.Quote:
                return "Э";
            case PhysicalKey.Z:
                return "Я";
            case PhysicalKey.X:
                return "Ч";
            case PhysicalKey.C:
                return "С";
            case PhysicalKey.V:
                return "М";
            case PhysicalKey.B:
                return "И";
            case PhysicalKey.N:
                return "Т";
            case PhysicalKey.M:
                return "Ь";
            case PhysicalKey.Comma:
                return "Б";
            case PhysicalKey.Period:
                return "Ю";
            default:
                return "";
        }
    }

    /// <summary>
    /// Преобразует физическую клавишу в число
    /// </summary>
    /// <param name="val">Входная физическа клавиша</param>
    /// <returns>Возвращает число</returns>
    private static string PhysicalKeyToNumber(PhysicalKey val)
    {
        switch (val)
        {
            case PhysicalKey.Digit0 or PhysicalKey.NumPad0:
                return "0";
            case PhysicalKey.Digit1 or PhysicalKey.NumPad1:
                return "1";
            case PhysicalKey.Digit2 or PhysicalKey.NumPad2:
                return "2";
            case PhysicalKey.Digit3 or PhysicalKey.NumPad3:
                return "3";
            case PhysicalKey.Digit4 or PhysicalKey.NumPad4:
                return "4";
            case PhysicalKey.Digit5 or PhysicalKey.NumPad5:
                return "5";
            case PhysicalKey.Digit6 or PhysicalKey.NumPad6:
                return "6";
            case PhysicalKey.Digit7 or PhysicalKey.NumPad7:
                return "7";
            case PhysicalKey.Digit8 or PhysicalKey.NumPad8:
                return "8";
            case PhysicalKey.Digit9 or PhysicalKey.NumPad9:
                return "9";
            default:
                return "";
        }
    }

    /// <summary>
    ///  Ограничивает ввод в числовое поле
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="Bef">Количество до разделителя</param>
    /// <param name="Aft">Количество после разделителя</param>
    /// <param name="Max">Максимальное значение</param>
    public static void HandleNumericUpDownKeyDown(Object sender, KeyEventArgs e, int Bef, int Aft, decimal? Max = null)
    {
        NumericUpDown? numericUpDown = null;
        TextBox? textBox = null;
        string val = "";

        // Only NumericUpDown and TextBox senders are handled; any other control returns before
        // anything is changed, including the colour.
        if (sender is NumericUpDown)
        {
            numericUpDown = sender as NumericUpDown;
        }
        else if (sender is TextBox)
        {
            textBox = sender as TextBox;
        }
        else
        {
            return;
        }
        
        // Every keystroke resets the text colour to black, clearing the red set when a pasted or
        // clamped value was corrected.
        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        // When a maximum is set, Bef grows by one so that the check on the integer part lets one
        // more digit through; the maximum check at the end then decides. With Bef 2 and Max 100,
        // typing a third digit such as "100" is allowed and "101" is capped.
        if (Max != null && Max != 0)
        {
            Bef += 1;
        } // для расчетов, что бы не ставилась первая цифра

        if (numericUpDown != null)
        {
            val = numericUpDown.Text ?? "";
        }
        else
        {
            val = textBox?.Text ?? "";
        }

        var sep = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        int vallen = val.Replace(sep, "").Length;

        // The length limit is Bef + Aft + 1 digits, counted with group separators removed, so a
        // value such as "1 234,5" counts as 5. The extra one leaves room for the decimal separator
        // to be typed once the integer part is full; without it the separator check below would
        // never be reached.
        if (vallen >= (1 + Bef + Aft))
        {
            e.Handled = true;
            return;
        } // ограничиваем возможное количество цифр + 1 что бы проходило предыдущее условие для калькуляции отражения вводимых данных

        var badkey = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; // определяем точку с запатой в зависимости от локализации

        // Digit keys with Ctrl, Shift, Alt or any other modifier are refused, so Shift+digit does
        // not produce a symbol in a numeric field.
        if (EnablePhysicalKey.Contains(e.PhysicalKey) && (e.KeyModifiers != KeyModifiers.None)) // запрещаем ввод с клавишы CTRL и прочие модификаторы
        {
            e.Handled = true;
            return;
        } 

        // Once the integer part has Bef digits and no decimal separator is present yet, only a
        // separator key may go through. This sets Handled without returning, so later steps still
        // run and may insert the separator themselves.
        if ( !val!.Contains(badkey) && vallen == Bef && !EnableSepKey.Contains(e.PhysicalKey))
        {
            e.Handled = true;
        } //ограничиваем если достигнуто количество цифр до разделителя

        if (!EnablePhysicalKey.Contains(e.PhysicalKey) && !EnableSepKey.Contains(e.PhysicalKey)) // ограничиваем от ввода кроме цифр
        {
            e.Handled = true;
        }
        else
        {
            if (EnableSepKey.Contains(e.PhysicalKey) && val.Contains(badkey)) // запрещаем добавлять разделитель
            {
                e.Handled = true;
                return;
            }

            if (vallen == 0 && EnableSepKey.Contains(e.PhysicalKey)) // запрет на ввод разделителя как первый символ
            {
                e.Handled = true;
            }else if (val.Contains(badkey) && vallen > val.Replace(sep, "").IndexOf(badkey) + Aft) // ограничиваем количество после разделителя
            {
                if (e.Source is TextBox t && t.CaretIndex > val.IndexOf(badkey))
                {
                    e.Handled = true;
                }
            }
        }

        // Separator keys are always suppressed and the culture's decimal separator is inserted at
        // the caret instead. Comma, period, slash and the numpad decimal all give the same
        // character whatever the key's own symbol.
        if (EnableSepKey.Contains(e.PhysicalKey))
        {
            e.Handled = true;
            if (e.Source is TextBox tb) // разделитель добавляется туда где стоит курсор
            {
                val = val!.Insert(tb.CaretIndex, badkey);
                if (textBox != null)
                {
                    textBox.Text = val;
                }else if (numericUpDown != null)
                {
                    numericUpDown.Text = val;
                }
                tb.CaretIndex++; // курсор ставит в конец жёстко не как сначала а как есть при вставке нового элемента
            }
        }

        // обработка максимума
        if (Max != null && !e.Handled)
        {
            // The new digit is inserted at the caret to test the value as it would look after the
            // keystroke, since the control's text has not changed yet during KeyDown.
            if (e.Source is TextBox tb) // вставляем букву для дальнейшей проверки отношения к максимуму
            {
                val = val!.Insert(tb.CaretIndex, PhysicalKeyToNumber(e.PhysicalKey));
            }

            // If the resulting value is over Max, the keystroke is dropped and the text is
            // replaced by Max itself, so the user sees the cap rather than the rejected digit.
            // Text that does not parse leaves the input as it is.
            if (decimal.TryParse(val, out decimal n))
            {
                if (n > Max)
                {
                    e.Handled = true;
                    if (numericUpDown != null)
                    {
                        numericUpDown.Text = Max.ToString();
                    }
                    else
                    {
                        if (textBox != null)
                        {
                            textBox.Text = Max.ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ограничивает ввод в числовое поле
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="full">Количество цифры</param>
    /// <param name="Max">Максимальное значение</param>
    public static void HandleNumericKeyDown(Object sender, KeyEventArgs e, int full, decimal? Max = null)
    {
        NumericUpDown? numericUpDown = sender as NumericUpDown;
        TextBox? textBox = sender as TextBox;
        // The text is read from the NumericUpDown first and falls back to the TextBox when it is
        // empty or the sender is not a NumericUpDown.
        string val = numericUpDown?.Text ?? "" ?? ""; 
        val = string.IsNullOrEmpty(val) ? textBox?.Text ?? "" : val;

        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        var sep = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
        // Length is counted without group separators, so with full = 9 the value "123 456 789"
        // already blocks a tenth digit.
        if (val!.Replace(sep,"").Length >= full ) // ограничваем ввод приему кол-ва цифр
        {
            e.Handled = true;
            return;
        }

        if (!EnablePhysicalKey.Contains(e.PhysicalKey)) 
        {
            e.Handled = true;
        }else if (e.KeyModifiers != KeyModifiers.None) // запрещаем ввод с клавишы CTRL и прочие модификаторы
        {
            e.Handled = true;
        }

        // обработка максимума
        if (Max != null && !e.Handled)
        {
            if (e.Source is TextBox tb) // вставляем букву для дальнейшей проверки отношения к максимуму
            {
                val = val.Insert(tb.CaretIndex, PhysicalKeyToNumber(e.PhysicalKey));
            }

            if (decimal.TryParse(val, out decimal n))
            {
                if (n > Max)
                {
                    e.Handled = true;
                    if (numericUpDown != null)
                    {
                        numericUpDown.Text = Max.ToString();
                    }
                    else
                    {
                        if (textBox != null)
                        {
                            textBox.Text = Max.ToString();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ограничивает ввод полей для кадастрового номера
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="full"> Количество возможных значений</param>
    public static void HandleKadastrKeyDown(Object sender, KeyEventArgs e, int full)
    {
        TextBox? tb = sender as TextBox;
        string val = tb?.Text ?? "" ?? "";

        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        // Length here includes the colons, so full limits the whole text, not only the digits.
        if (val.Length >= full) // ограничваем ввод приему кол-ва цифр
        {
            e.Handled = true;
            return;
        }

        if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
        {
            e.Handled = true; // Блокируем ввод недопустимых символов

            // обработка разделителей **:**:*******:** - суффикс для таких полей
            if (e.PhysicalKey == PhysicalKey.Semicolon || (e.PhysicalKey == PhysicalKey.Digit6 && e.KeyModifiers == KeyModifiers.Shift))
            {
                e.Handled = true;

                if (e.Source is TextBox t2) // : ставим ее везде
                {
                    val = val.Insert(t2.CaretIndex, ":");

                    if (tb != null)
                        tb.Text = val;

                    t2.CaretIndex++;
                }

            }
        }
    }

    /// <summary>
    /// Ограничивает ввод полей для ЕРН
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    public static void HandleERNKeyDown(Object sender, KeyEventArgs e)
    {
        TextBox? tb = sender as TextBox;

        if (tb == null) return;

        string val = tb?.Text ?? "" ?? "";

        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        var id = val.Length;
        var ind = tb.CaretIndex;

        // Typing is only allowed at the end of the text; editing inside already typed digits would
        // shift the fixed dash positions.
        if (ind < id) // запрет менять данные в уже вставленных значениях.
        {
            e.Handled = true;
            return;
        }

        // 15 characters is 12 digits plus three dashes, in the form "XXX-XXX-XXX-XXX".
        if (id >= 15) // проверка на максимум
        {
            e.Handled = true;
            return;
        }

        if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
        {
            e.Handled = true; // Блокируем ввод недопустимых символов
            return;
        }


        // задание разделителей "--"
        if (ind is 3 or 7 or 11)
        {
            tb.Text += "-";
            tb.CaretIndex++;
        }
    }

    /// <summary>
    /// Ограничивает ввод полей для формата "Кредитная карта"
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    public static void HandleCardKeyDown(Object sender, KeyEventArgs e)
    {
        TextBox? tb = sender as TextBox;

        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        if (tb == null) return;

        string val = tb.Text ?? "" ?? "";

        var id = val.Length;
        var ind = tb.CaretIndex;

        if (ind < id) // запрет менять данные в уже вставленных значениях.
        {
            e.Handled = true;
            return;
        }

        // 19 characters is 16 digits plus three dashes, in the form "XXXX-XXXX-XXXX-XXXX".
        if (id >= 19) // проверка на максимум
        {
            e.Handled = true;
            return;
        }

        if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
        {
            e.Handled = true; // Блокируем ввод недопустимых символов
            return;
        }

        // задание разделителей "- - -"
        if (ind is 4 or 9 or 14)
        {
            tb.Text += "-";
            tb.CaretIndex++;
        }
    }

    /// <summary>
    /// Ограничивает ввод полей по маскам
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="Mask">Маска</param>
    public static void HandleMaskKeyDown(Object sender, KeyEventArgs e, string Mask)
    {
        if (Mask == null) return;

        TextBox? tb = sender as TextBox;
        if (tb == null) return;

        if (sender is TemplatedControl control)
            control.Foreground = Brushes.Black;

        // Tab and Shift+Tab only move the focus; none of the limits below applies to them.
        if (e.PhysicalKey == PhysicalKey.Tab)
            return;

        string val = tb?.Text ?? "" ?? "";
        var valLen = val.Length;
        // The mask length caps the whole text, with spaces included: "99 99 999999" allows 12
        // characters.
        if (valLen >= Mask.Length)
        {
            e.Handled = true;
            return;
        }
        var val2 = val.Replace(" ", "");
        var ind = tb.CaretIndex;

        switch (Mask)
        {
            case "99 99 999999":
                if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
                {
                    if (e.PhysicalKey != PhysicalKey.Space) // разрешаем интерпретировать пробел в порядке исключения
                    {
                        e.Handled = true; // Блокируем ввод недопустимых символов
                        return;
                    }
                }

                // A typed space is accepted only at position 2 or 5, and only when the caret is at
                // the end of the text, so the user can enter the spaces by hand instead of having
                // them added.
                if (e.PhysicalKey == PhysicalKey.Space) // разрешаем интерпретировать пробел в порядке исключения
                {
                    if (valLen < 2) // запрещаем ставить пробел если до него не ввели две цифры
                    {
                        e.Handled = true; 
                        return; 
                    }

                    switch (ind)
                    {
                        case 2:
                        case 5:
                        {
                            switch (ind)
                            {
                                case 2 when valLen > 2: // разрешаем вставку вместо пробела только в случае конца введенного значения
                                    e.Handled = true; // иначе запрещаем
                                    return;
                                case 5 when valLen > 5: // разрешаем вставку вместо пробела только в случае конца введенного значения
                                    e.Handled = true; // иначе запрещаем
                                    return;
                            }

                            break;
                        }
                        default:
                            e.Handled = true; // иначе запрещаем
                            return;
                    }
                }else 
                    if (ind == 2 && valLen == 2) // ставим пробелы если ввод в конце значения
                {
                    tb.Text += " ";
                    tb.CaretIndex++;
                    return;
                }
                else if (ind == 5 && valLen == 5) // ставим пробелы если ввод в конце значения
                {
                    tb.Text += " ";
                    tb.CaretIndex++;
                    return;
                }else if (ind != valLen && !(ind < valLen && ind > 5) && ind < valLen) // доставляем цифру при вставке и ставим пробелы
                {
                    val2 = val2.Insert(ind, PhysicalKeyToNumber(e.PhysicalKey));

                    if (val2.Length > 2) val2 = val2.Insert(2, " ");
                    if (val2.Length > 5) val2 = val2.Insert(5, " ");

                    tb.Text = val2;
                    e.Handled = true;
                    return;
                }
                break;
            case "99 9999999":
                if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
                {
                    if (e.PhysicalKey != PhysicalKey.Space) // разрешаем интерпретировать пробел в порядке исключения
                    {
                        e.Handled = true; // Блокируем ввод недопустимых символов
                        return;
                    }
                }

                if (e.PhysicalKey == PhysicalKey.Space) // разрешаем интерпретировать пробел в порядке исключения
                {
                    switch (ind)
                    {
                        case 2 when valLen == 2:
                            break;
                        default:
                            e.Handled = true; // иначе запрещаем
                            return;
                    }
                }else if (ind == 2 && valLen == 2) // ставим пробелы если ввод в конце значения
                {
                    tb.Text += " ";
                    tb.CaretIndex++;
                    return;
                }else if (ind != valLen && !(ind < valLen && ind > 2) && ind < valLen) // доставляем цифру при вставке и ставим пробелы
                {
                    val2 = val2.Insert(ind, PhysicalKeyToNumber(e.PhysicalKey));

                    if (val2.Length > 2) val2 = val2.Insert(2, " ");

                    tb.Text = val2;
                    e.Handled = true;
                    return;
                }
                break;
            // The first two characters are Cyrillic letters. They are taken from physical key
            // positions through PhysicalKeyToRussianLetter, so the Russian letter is produced
            // whatever keyboard layout is active.
            case "ББ 0999999" or "ББ 9999999" or "ББ 99999":
                if (!EnablePhysicalKey.Contains(e.PhysicalKey) || (e.KeyModifiers != KeyModifiers.None))
                {
                    if (!RussianLettersKey.Contains(e.PhysicalKey)) // проверяем буквы
                    {
                        e.Handled = true; // Блокируем ввод недопустимых символов
                        return;
                    }
                }

                if (RussianLettersKey.Contains(e.PhysicalKey))
                {
                    // Letters are accepted only while fewer than two are entered and the caret is
                    // within them. A letter at caret 0 is prepended, otherwise it is appended.
                    if (ind >= 2 || valLen >= 2)
                    {
                        e.Handled = true; // иначе запрещаем
                        return;
                    }

                    e.Handled = true;
                    if (ind == 0)
                    {
                        tb.Text = PhysicalKeyToRussianLetter(e.PhysicalKey) + tb.Text;
                    }
                    else
                    {
                        tb.Text = tb.Text + PhysicalKeyToRussianLetter(e.PhysicalKey);
                    }

                    tb.CaretIndex++;
                    return;
                }

                if (e.PhysicalKey == PhysicalKey.Space) // разрешаем интерпретировать пробел в порядке исключения
                {
                    switch (ind)
                    {
                        case 2 when valLen == 2:
                            break;
                        default:
                            e.Handled = true; // иначе запрещаем
                            return;
                    }
                }else if (ind < 2)
                {
                    e.Handled = true;
                    return;
                }else if (ind == 2 && valLen == 2) // ставим пробелы если ввод в конце значения
                {
                    tb.Text += " ";
                    tb.CaretIndex++;
                    return;
                }
                break;
            // This mask accepts any key, with only the length limit above.
            case "SSSSSSSSSSSSSSSSSSSSSSSSS":
                break;
            // An unknown mask blocks every key, so the field cannot be typed into.
            default:
                e.Handled = true;
                break;
        }
    }

    /// <summary>
    /// Ограничивает ввод текста из буфера обмена
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="type">Тип управляющего поля TextBox</param>
    public static async void HandlePasting(Object sender, RoutedEventArgs e, TypeField type)
    {
        try
        {
            // The paste is always cancelled first, and the filtered text is written into the field
            // instead, so raw clipboard text never reaches it.
            e.Handled = true;

            TextBox? tb = sender as TextBox;
            if (tb == null) return;

            // The clipboard is taken from the window that holds the control. A control not yet in
            // a window gives a null clipboard, and the exception that follows is swallowed by the
            // catch, so nothing is pasted.
            var clipboard = TopLevel.GetTopLevel((Control)sender)?.Clipboard; // Зависит от версии AvaloniaUI
            string? text = await clipboard.GetTextAsync();

            var val = "";

            if (!string.IsNullOrEmpty(text))
            {
                switch (type)
                {
                        case TypeField.INN: // Обработка вставки
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                                if (val.Length > 12)
                                {
                                    val = val.Substring(0, 12);
                                }
                                // Red marks a paste that had to be changed: characters were
                                // removed or the text was cut to the field's length.
                                if (val != text)
                                {
                                    if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                    tb.Text = val;
                                }
                                else
                                {
                                    tb.Text = val;
                                }
                        }
                        break;
                        case TypeField.INNUL: // Обработка вставки
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                            if (val.Length > 10)
                            {
                                val = val.Substring(0, 10);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.OKTMO: // Обработка вставки
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                            if (val.Length > 11)
                            {
                                val = val.Substring(0, 11);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.KPP: 
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                            if (val.Length > 9)
                            {
                                val = val.Substring(0, 9);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.ERN: 
                        {
                            val = Regex.Replace(text, @"\D", ""); 

                            // Dashes are inserted at 3, 7 and 11 only once enough digits exist,
                            // each insert shifting the next. Example: "123456789012" becomes
                            // "123-456-789-012", which is 15 characters, and anything longer is
                            // cut there.
                            if (val.Length > 2) val = val.Insert(3, "-");
                            if (val.Length > 6) val = val.Insert(7, "-");
                            if (val.Length > 10) val = val.Insert(11, "-");

                            if (val.Length > 15)
                            {
                                val = val.Substring(0, 15);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.AccNum: 
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                            if (val.Length > 20)
                            {
                                val = val.Substring(0, 20);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.Card:
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода

                            // Dashes go after each four digits: sixteen digits give
                            // "1234-5678-9012-3456", 19 characters.
                            if (val.Length > 3) val = val.Insert(4, "-");
                            if (val.Length > 8) val = val.Insert(9, "-");
                            if (val.Length > 13) val = val.Insert(14, "-");

                            if (val.Length > 19)
                            {
                                val = val.Substring(0, 19);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.BIK:
                        {
                            val = Regex.Replace(text, @"\D", ""); // Пример для числового ввода
                            if (val.Length > 9)
                            {
                                val = val.Substring(0, 9);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        case TypeField.Cadastral:
                        {
                            // Cadastral text keeps only digits and colons, up to 100 characters,
                            // with no check on where the colons stand.
                            val = Regex.Replace(text, @"[^0-9:]", ""); // Пример для кадастра- могут быть только цифры и :
                            if (val.Length > 100)
                            {
                                val = val.Substring(0, 100);
                            }
                            if (val != text)
                            {
                                if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                                tb.Text = val;
                            }
                            else
                            {
                                tb.Text = val;
                            }
                        }
                        break;
                        // Other field types leave the field unchanged, since the paste has already
                        // been cancelled.
                        default:
                            return;
                    }
            }
        }
        catch { }
    }

    /// <summary>
    /// Ограничивает изменение значения NumericUpDown.Value с учётом максимального значения
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="R">Дробная часть</param>
    /// <param name="Max">Максимальный размер числа</param>
    public static void HandleRK_ValChange(Object sender, NumericUpDownValueChangedEventArgs e, int R, decimal? Max = null)
    {
        try
        {
            e.Handled = true;
            NumericUpDown? tb = sender as NumericUpDown;
            if (sender == null) return;
            if (tb == null) { return; }
                var newValue = e.NewValue;

            if (newValue != null)
            {
                // An explicit Max takes priority. Otherwise R selects a cap of R nines with two
                // decimal places, e.g. R = 8 gives 99999999.99. An unlisted R gives a cap of 0, so
                // every positive value is clamped to 0.
                decimal nameMx; // решаем с каким числом сравнивать
                if(Max != null)
                {
                    nameMx = (decimal)Max;
                }
                else
                {
                    switch (R)
                    {
                        case 8:
                            nameMx = 99999999.99m;
                            break;
                        case 11:
                            nameMx = 99999999999.99m;
                            break;
                        case 12:
                            nameMx = 999999999999.99m;
                            break;
                        case 13:
                            nameMx = 9999999999999.99m;
                            break;
                        default:
                            nameMx = 0;
                            break;
                    }
                }
                // A value over the cap is replaced by the cap and shown in red; the return keeps
                // the colour red instead of resetting it below.
                if (newValue > nameMx)
                {
                    tb.Value = nameMx;
                    if (sender is TemplatedControl control) 
                        control.Foreground = Brushes.Red;
                        return;
                }
            }
            if (sender is TemplatedControl control2) 
                control2.Foreground = Brushes.Black;
        }
        catch { }
    }

    /// <summary>
    /// Ограничивает изменение значения NumericUpDown.Value с учётом максимального значения
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события</param>
    /// <param name="R">Дробная часть</param>
    /// <param name="Max">Максимальный размер числа</param>
    public static void HandleRub_ValChange(Object sender, NumericUpDownValueChangedEventArgs e, int R, decimal? Max = null)
    {
        try
        {
            e.Handled = true;
            NumericUpDown? tb = sender as NumericUpDown;
            if (sender == null) return;
            if (tb == null) { return; }
            var newValue = e.NewValue;

            if (newValue != null)
            {
                decimal nameMx; // решаем с каким числом сравнивать
                if(Max != null)
                {
                    nameMx = (decimal)Max;
                }
                else
                {
                    // For ruble fields the caps are whole numbers: R = 8 gives 99999999.00. R of
                    // 9, 10 or any unlisted value gives 0, which clamps every positive value to 0.
                    switch (R)
                    {
                        case 2:
                            nameMx = 99.00m;
                            break;
                        case 8:
                            nameMx = 99999999.00m;
                            break;
                        case 11:
                            nameMx = 99999999999.00m;
                            break;
                        case 12:
                            nameMx = 999999999999.00m;
                            break;
                        case 9:
                        case 10:
                        default:
                            nameMx = 0;
                            break;
                    }
                }
                if (newValue > nameMx)
                {
                    tb.Value = nameMx;
                    if (sender is TemplatedControl control) control.Foreground = Brushes.Red;
                    return;
                }

                // Fractional parts are truncated, not rounded: 12.99 becomes 12. This runs after
                // the cap check, so a value is capped and truncated on separate changes.
                if (newValue != Math.Truncate((decimal)newValue)) // дробная часть копеек не должна быть
                {
                    tb.Value = Math.Truncate((decimal)newValue);
                    if (sender is TemplatedControl control2) control2.Foreground = Brushes.Red;
                    return;
                }
            }
            if (sender is TemplatedControl control3) control3.Foreground = Brushes.Black;
        }
        catch { }
    }

    /// <summary>
    /// Вешает фокус на NumericUpDown для избавления от выделения/копирования/вставки (меню на контроле)
    /// конкретно число без форматирования
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события фокуса</param>
    public static void Got_Focus_Rub(Object sender, GotFocusEventArgs e)
    {
        e.Handled = true;
        NumericUpDown? nu = sender as NumericUpDown;
        if (sender == null) return;
        if (nu is not { Text: not null }) return;
        // On focus, all non-digits are stripped so the value can be edited as a plain integer
        // without group separators.
        nu.Text = Regex.Replace(nu.Text, @"[^0-9]", "");
    }
    
    /// <summary>
    /// Вешает фокус на NumericUpDown для избавления от выделения/копирования/вставки (меню на контроле)
    /// для чисел с десятичными значениями, с учетом локализации
    /// </summary>
    /// <param name="sender">Объект</param>
    /// <param name="e">Входные данные события фокуса</param>
    public static void Got_Focus_RK(Object sender, GotFocusEventArgs e)
    {
        e.Handled = true;
        NumericUpDown? nu = sender as NumericUpDown;
        if (sender == null) return;
        if (nu is not { Text: not null }) return;
        // The decimal separator of the current culture is escaped so it can be placed safely
        // inside the regex character class; digits and that separator survive, while group
        // separators are removed.
        string val = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        nu.Text = Regex.Replace(nu.Text, @"[^0-9" + val + "]", "");;
    }
    
    public enum TypeField
    {
        /// <summary>
        /// Шаблон ввода для ИНН
        /// </summary>
        INN,
        /// <summary>
        /// Шаблон ввода для ИНН ЮЛ
        /// </summary>
        INNUL,
        /// <summary>
        /// Шаблон ввода для ОКТМО
        /// </summary>
        OKTMO,
        /// <summary>
        /// Шаблон ввода для КПП
        /// </summary>
        KPP,
        /// <summary>
        /// Шаблон ввода для ЕРН
        /// </summary>
        ERN,
        /// <summary>
        /// Шаблон ввода для Кадастрового номера
        /// </summary>
        Cadastral,
        /// <summary>
        /// Шаблон ввода для Расчётный счет
        /// </summary>
        AccNum,
        /// <summary>
        /// Шаблон ввода для Кредитной карты
        /// </summary>
        Card,
        /// <summary>
        /// Шаблон ввода для БИК
        /// </summary>
        BIK
    }
}
