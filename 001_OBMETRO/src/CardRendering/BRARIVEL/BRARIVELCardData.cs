/*
 * Plain holder for one card's rendering fields: name parts, registration number, DateTime expiry,
 * styling strings, header and footer text, qualifications, photo bytes and a validity flag.
 */
using System;

namespace OBMETRO.CardRendering.BRARIVEL
{
    public struct BRARIVELCardData
    {
        public string RegNo;
        public string Title;
        public string Initials;
        public string Surname;
        public DateTime ExpiryDate;
        public string Colour;
        public string CardType;
        public string Foil;
        public string HeaderText;
        public string FooterText;
        public string[] Qualifications;
        public string LogoID;
        public bool IsValid;
        public byte[] Photo;
        public string PrintDate;
    }
}
