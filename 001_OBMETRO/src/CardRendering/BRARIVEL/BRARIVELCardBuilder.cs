/*
 * Renders the front and back of a card as 1012×638-pixel bitmaps, about 3.37×2.13 inches at 300
 * dpi. Each Draw method creates a bitmap and gets a Graphics from StartFace, which fills the
 * background, turns on antialiasing and, when asked, clips to rounded corners. It then draws the
 * fields at fixed pixel positions and returns the bitmap, which the caller owns and must dispose.
 * The Graphics and fonts are disposed before returning. DrawBand and Centred are shared by both
 * faces, and LoadImage turns the stored photo bytes into a Bitmap that stands on its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;

namespace OBMETRO.CardRendering.BRARIVEL
{
    /// <summary>
    /// Draws the two faces of a card, at CR-80 size and 300 dpi, from its data.
    /// </summary>
    public static class BRARIVELCardBuilder
    {
        private const int WIDTH = 1012;
        private const int HEIGHT = 638;
        private const int MARGIN = 30;
        /// <summary>
        /// The header and footer bands are each 80 px tall, at the top and bottom edges.
        /// </summary>
        private const int BAND_HEIGHT = 80;
        private const int CORNER_RADIUS = 60;
        private const string FONT_NAME = "Arial";
        private const string LOGO_FILE = "BRARIVELLogos.rplr";

        /// <summary>
        /// Header band, photo, name, registration number, expiry, card type, foil, footer band.
        /// </summary>
        /// <param name="drawBackground">fill the card with its colour, else white</param>
        /// <param name="roundCorners">give the card rounded corners</param>
        public static Image DrawFront(BRARIVELCardData card, bool drawBackground, bool roundCorners)
        {
            Bitmap face = new Bitmap(WIDTH, HEIGHT);
            using (Graphics g = StartFace(face, card.Colour, drawBackground, roundCorners))
            using (Font large = new Font(FONT_NAME, 40, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Font normal = new Font(FONT_NAME, 30, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                DrawBand(g, card.HeaderText, 0, large);

                // The photo box is 300 px wide and runs from y=110 to y=528, a height of
                // 638−2×(80+30)=418. That leaves 30 px above the footer band, which starts at
                // y=558.
                Rectangle photoArea = new Rectangle(MARGIN, BAND_HEIGHT + MARGIN, 300, HEIGHT - 2 * (BAND_HEIGHT + MARGIN));
                // LoadImage returns a new Bitmap owned here, which is why the using disposes it
                // after drawing.
                Image photo = LoadImage(card.Photo);
                if (photo != null)
                {
                    using (photo)
                        g.DrawImage(photo, photoArea);
                }
                else
                {
                    g.DrawRectangle(Pens.Black, photoArea);
                }

                int x = photoArea.Right + MARGIN;
                int y = photoArea.Top;
                // Trim removes only the spaces at the ends. An empty Title gives " J Smith", which
                // becomes "J Smith", but an empty middle part still leaves two spaces between the
                // others.
                g.DrawString(String.Format("{0} {1} {2}", card.Title, card.Initials, card.Surname).Trim(), large, Brushes.Black, x, y);
                g.DrawString("Reg. No: " + card.RegNo, normal, Brushes.Black, x, y + 80);
                // The invariant culture keeps the month as an English three-letter abbreviation,
                // followed by a four-digit year, whatever the machine's culture.
                g.DrawString("Expires: " + card.ExpiryDate.ToString("MMM yyyy", CultureInfo.InvariantCulture), normal, Brushes.Black, x, y + 130);
                g.DrawString(card.CardType, normal, Brushes.Black, x, y + 180);

                if (!String.IsNullOrEmpty(card.Foil))
                {
                    // A 160-px disc in the right margin whose bottom lines up with the photo's.
                    // Its left edge is at 1012−30−160=822 and its top at 528−160=368.
                    Rectangle foil = new Rectangle(WIDTH - MARGIN - 160, photoArea.Bottom - 160, 160, 160);
                    g.FillEllipse(Brushes.Silver, foil);
                    using (StringFormat centre = Centred())
                        g.DrawString(card.Foil, normal, Brushes.Black, foil, centre);
                }

                // The footer band is drawn last, covering y=558 to 638 over anything that ran into
                // it.
                DrawBand(g, card.FooterText, HEIGHT - BAND_HEIGHT, normal);
            }
            return face;
        }

        /// <summary>
        /// Logo (from the logo resource file, else its id), the qualifications, the print date.
        /// </summary>
        public static Image DrawBack(BRARIVELCardData card, bool drawBackground, bool roundCorners)
        {
            Bitmap face = new Bitmap(WIDTH, HEIGHT);
            using (Graphics g = StartFace(face, card.Colour, drawBackground, roundCorners))
            using (Font normal = new Font(FONT_NAME, 30, FontStyle.Regular, GraphicsUnit.Pixel))
            using (Font small = new Font(FONT_NAME, 22, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                if (!String.IsNullOrEmpty(card.LogoID))
                {
                    Rectangle logoArea = new Rectangle(WIDTH - MARGIN - 200, MARGIN, 200, 100);
                    // The resource name is "Logo" plus the id, so id "3" looks up "Logo3". When
                    // the lookup gives null, the id is written as text in the same box.
                    Image logo = OBMETRO.Resources.ResourceManager.ImageFromResource(LOGO_FILE, "Logo" + card.LogoID);
                    if (logo != null)
                        g.DrawImage(logo, logoArea);
                    else
                        g.DrawString("Logo " + card.LogoID, small, Brushes.Black, logoArea);
                }

                // Qualifications start at the top margin, 40 px apart, so the tenth starts at
                // y=30+9×40=390.
                int y = MARGIN;
                if (card.Qualifications != null)
                {
                    foreach (string qualification in card.Qualifications)
                    {
                        g.DrawString(qualification, normal, Brushes.Black, MARGIN, y);
                        y += 40;
                    }
                }

                // This line starts at y=638−30−30=578. PrintDate is appended as it is, so a null
                // value prints just "Printed: ".
                g.DrawString("Printed: " + card.PrintDate, small, Brushes.Black, MARGIN, HEIGHT - MARGIN - 30);
            }
            return face;
        }

        /// <summary>
        /// The returned Graphics belongs to the caller, who must dispose it. With rounded corners
        /// it still carries the clip set here.
        /// </summary>
        private static Graphics StartFace(Bitmap face, string colourName, bool drawBackground, bool roundCorners)
        {
            Graphics g = Graphics.FromImage(face);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            Color colour = Color.White;
            if (drawBackground && !String.IsNullOrEmpty(colourName))
            {
                // Color.FromName does not throw on an unrecognised name; it returns a colour whose
                // IsKnownColor is false, so such names fall back to white.
                Color named = Color.FromName(colourName);
                if (named.IsKnownColor)
                    colour = named;
            }

            using (Brush fill = new SolidBrush(colour))
            {
                if (roundCorners)
                {
                    using (GraphicsPath outline = OBMETRO.BRARIVEL.API.Helpers.RoundedRectangle(0, 0, WIDTH, HEIGHT, CORNER_RADIUS))
                    {
                        g.FillPath(fill, outline);
                        // The clip stays on the returned Graphics, so later drawing, the bands
                        // included, is cut at the corners. The corner pixels of the new bitmap are
                        // never painted and stay transparent.
                        g.SetClip(outline);
                    }
                }
                else
                {
                    g.FillRectangle(fill, 0, 0, WIDTH, HEIGHT);
                }
            }
            return g;
        }

        private static void DrawBand(Graphics g, string text, int top, Font font)
        {
            Rectangle band = new Rectangle(0, top, WIDTH, BAND_HEIGHT);
            // An alpha of 96 out of 255 lays white at about 38% over the background, lightening
            // the band without hiding the card colour.
            using (Brush shade = new SolidBrush(Color.FromArgb(96, Color.White)))
                g.FillRectangle(shade, band);
            using (StringFormat centre = Centred())
                g.DrawString(text ?? String.Empty, font, Brushes.Black, band, centre);
        }

        private static StringFormat Centred()
        {
            // Each call makes a new StringFormat, which the caller disposes through its using.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            return format;
        }

        /// <summary>
        /// The photo as stored on the card; null when there is none or it is not an image.
        /// </summary>
        private static Image LoadImage(byte[] data)
        {
            // With no photo, the caller draws only an outline where the photo would go.
            if (data == null || data.Length == 0)
                return null;
            try
            {
                // A GDI+ image from Image.FromStream needs its stream open for as long as the
                // image lives. Copying it into a new Bitmap lets both the stream and the loaded
                // image be disposed here.
                using (MemoryStream stream = new MemoryStream(data))
                using (Image stored = Image.FromStream(stream))
                    return new Bitmap(stored);
            }
            catch (ArgumentException)
            {
                // Image.FromStream throws ArgumentException for bytes that are not a valid image;
                // any other exception still propagates.
                return null;
            }
        }
    }
}
