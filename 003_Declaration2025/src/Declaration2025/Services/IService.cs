using InputClasses;

namespace Declaration2025.Services
{
    /// <summary>
    /// Gives every view model the declaration being edited; loading a file replaces it.
    /// </summary>
    public interface IService
    {
        DeclarationClass GetCurrentDeclarationClass();
        void UpdateDeclarationClass(DeclarationClass declarationClass);
    }
}
