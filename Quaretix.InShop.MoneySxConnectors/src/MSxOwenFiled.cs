/*
 * Defines eleven numbered slots, five text, three number and three date, with values 1 to 11
 * running across the groups.
 */
namespace Quaretix.InShop.MoneySxConnectors {
    public enum MSxOwenFiled {
        Text1 = 1, Text2 = 2, Text3 = 3, Text4 = 4, Text5 = 5,
        Number1 = 6, Number2 = 7, Number3 = 8,
        Date1 = 9, Date2 = 10, Date3 = 11
    }
}
