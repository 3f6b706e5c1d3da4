/*
 * Describes a document to print and checks its KND code and version string with regexes, throwing
 * ArgumentOutOfRangeException before any property is assigned; the other arguments are stored
 * unchecked.
 */
using System;
using System.Text.RegularExpressions;

namespace PrintNdPdf417
{
    public class Document
    {
        /// <summary>
        /// The initializer's true is always replaced by the constructor argument.
        /// </summary>
        public bool StrikethroughEmpties { get; } = true;
        public Document(
          string filePath,
          string title,
          string knd,
          string version,
          bool strikethroughEmpties,
          uint pages
        )
        {
            // Exactly seven ASCII digits, e.g. "1234567"; the anchors reject padding or extra
            // digits.
            if (!new Regex(@"^[0-9]{7}$").IsMatch(knd))
            {
                throw new ArgumentOutOfRangeException(
                  nameof(knd),
                  $"КНД дожен состоять из 7 цифр."
                );
            }
            // Requires digit, dot, five digits, underscore, two digits: "5.01234_05" passes,
            // "5.01_05" fails.
            if (!new Regex(@"^[0-9]\.[0-9]{5}_[0-9]{2}$").IsMatch(version))
            {
                throw new ArgumentOutOfRangeException(
                  nameof(version),
                  $"Версия дожна состоять из двух чисел, резделённых подчёркиванием. Формат первого: 7.5, второго: 2."
                );
            }
            FilePath = filePath;
            Title = title;
            Knd = knd;
            Version = version;
            StrikethroughEmpties = strikethroughEmpties;
            Pages = pages;
        }
        public string FilePath { get; }
        public string Title { get; }
        public string Knd { get; }
        public string Version { get; }
        public uint Pages { get; }
    }
}
