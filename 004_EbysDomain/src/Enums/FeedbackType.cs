/*
 * Four feedback types numbered 1 to 4; 0 names none.
 */
namespace Ebys.Domain.Enums;

public enum FeedbackType
{
    Hata = 1,
    İyileştirme = 2,
    Geliştirme = 3,
    Destek = 4
}
