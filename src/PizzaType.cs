/// <summary>
/// Lists pizza kinds with default values 0 to 8. GameController treats every value other than
/// ОбычнаяПицца as a boss level that may award a knife.
/// </summary>
public enum PizzaType                   // The types are written in type simplification order
{
    ОбычнаяПицца,                   // 1
    Пончик,                         // 2
    Желе,                           // 3
    Кренделек,                      // 4
    Курица,                         // 5
    Арбуз,                          // 6
    Рол,                            // 7
    Торт,                           // 8
    Пирог,                          // 9
}
