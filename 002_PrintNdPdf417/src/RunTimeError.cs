/*
 * Immutable pair of an error number and message, both set once in the constructor.
 */
namespace PrintNdPdf417;

// Ошибка времени выполнения.
public class RunTimeError : IRunTimeError
{
    public RunTimeError(int number, string message)
    {
        Number = number;
        Message = message;
    }

    public int Number { get; }
    public string Message { get; }
}
