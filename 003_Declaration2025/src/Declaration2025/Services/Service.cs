using InputClasses;

namespace Declaration2025.Services
{
    /// <summary>
    /// Holds the one current declaration, created at start so that view-model constructors can read it.
    /// </summary>
    public class Service : IService
    {
        private DeclarationClass _declarationClass = new DeclarationClass();

        public DeclarationClass GetCurrentDeclarationClass() => _declarationClass;

        public void UpdateDeclarationClass(DeclarationClass declarationClass) => _declarationClass = declarationClass;
    }
}
