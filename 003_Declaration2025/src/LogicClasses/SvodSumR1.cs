/*
 * Builds a list of TList1 rows, each a KBK string with an OKTMO and an Uplata or Vozvrat amount,
 * from the group totals of a SvodSum and the rows of its svodSumPril1. MakeList works on Group01
 * to Group05 and MakeListNR on Group06 to Group11. Each nets the N15 totals against the N16
 * totals. On a tie it writes one zero row; otherwise it spreads the Uplata surplus over a fixed
 * sequence of KBK buckets, or the Vozvrat surplus over matching Pril1 rows. Both methods append to
 * the shared ListP1 and reset the two private saldo fields first. DopSaldo merges rows sharing a
 * KBK and OKTMO, but only those already in the list when it is called.
 */
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// Nothing in the class empties ListP1, so repeated Make calls on one instance keep adding rows
    /// until a caller replaces the list. DopSaldo only regroups the rows it finds.
    /// </summary>
    public class SvodSumR1
    {
        /// <summary>
        /// Output rows. The list is public and settable, so a caller can read it, pre-fill it or
        /// swap it. The constructor starts it empty.
        /// </summary>
        public List<TList1> ListP1 { get; set; }
        /// <summary>
        /// Uplata surplus still to be placed within one Make call. It starts as the net difference
        /// and drops with each row written. It never goes below zero, because each bucket takes at
        /// most what remains.
        /// </summary>
        private decimal Saldo_Uplata;
        /// <summary>
        /// Vozvrat surplus still to be placed within one Make call. Each bucket's cap is no larger
        /// than this value, and its rows sum to at most that cap, so it stays at or above zero.
        /// </summary>
        private decimal Saldo_Vozvrat;

        /// <summary>
        /// Both Make methods overwrite the zero saldos set here before reading them; only the empty
        /// list carries over into use.
        /// </summary>
        public SvodSumR1()
        {
            this.ListP1 = new List<TList1>();
            this.Saldo_Uplata = 0;
            this.Saldo_Vozvrat = 0;
        }

        /// <summary>
        /// Appends one row with constant KBK, OKTMO, Vozvrat 111 and Uplata 222, independent of any
        /// input. Two calls followed by DopSaldo leave a single row with Vozvrat 222 and Uplata
        /// 444.
        /// </summary>
        public void FakeList()
        {
            var obj1 = new TList1();
            obj1.KBK = "12345678901234567890";
            obj1.OKTMO = "12345678901";
            obj1.Vozvrat = 111;
            obj1.Uplata = 222;
            ListP1.Add(obj1);
        }

        /// <summary>
        /// Replaces ListP1 with one row per distinct KBK and OKTMO pair, summing Vozvrat and Uplata
        /// within each pair. For example, (K, O, Uplata 300) and (K, O, Uplata 200, Vozvrat 50)
        /// become (K, O, Uplata 500, Vozvrat 50). LINQ GroupBy keeps groups in the order their keys
        /// first appear, so each pair takes the position of its first occurrence. An empty list
        /// stays empty.
        /// </summary>
        public void DopSaldo()
        {
            // The anonymous-type key compares KBK and OKTMO by ordinal, case-sensitive string
            // equality, so values differing in case or spacing form separate groups.
            this.ListP1 = ListP1.GroupBy(p => new { p.KBK, p.OKTMO })
                .Select(g => new TList1
                {
                    KBK = g.Key.KBK,
                    OKTMO = g.Key.OKTMO,
                    Vozvrat = g.Sum(p => p.Vozvrat),
                    Uplata = g.Sum(p => p.Uplata)
                })
                .ToList();
        }

        /// <summary>
        /// Appends rows for Group01 to Group05 of sv. Equal-saldo and Uplata rows use
        /// decl.PersonInfo.OKTMO; Vozvrat rows use each Pril1 row's S50. decl.PersonInfo must
        /// already be assigned, since DeclarationClass starts it as null and it is read first. The
        /// method returns once the running surplus reaches zero. If the buckets run out first, the
        /// remainder is not written anywhere.
        /// </summary>
        public void MakeList(InputClasses.DeclarationClass decl, SvodSum sv)
        {
            string OKTMO = decl.PersonInfo.OKTMO;
            // Group01 adds only the part of its N15 above Group01_007.N15, clamped at zero. With
            // 500 against 700 it adds 0, not −200. Group02 to Group05 add their N15 in full.
            this.Saldo_Uplata = sv.Group05.N15 + sv.Group04.N15 + sv.Group03.N15 + sv.Group02.N15 + Math.Max(0, sv.Group01.N15 - sv.Group01_007.N15);
            // The Vozvrat side sums N16 of all five groups with no deduction, so Group01_007
            // lowers only the Uplata side.
            this.Saldo_Vozvrat = sv.Group05.N16 + sv.Group04.N16 + sv.Group03.N16 + sv.Group02.N16 + sv.Group01.N16;

            // Equal totals, including both zero, write exactly one row with zero amounts under the
            // same KBK string the 203 bucket uses below. The call therefore never adds nothing.
            if (this.Saldo_Uplata == this.Saldo_Vozvrat)
            {
                var rec = new TList1();
                rec.KBK = "18210102030011000110";
                rec.OKTMO = OKTMO;
                rec.Vozvrat = 0;
                rec.Uplata = 0;
                ListP1.Add(rec);
                return;
            }
            // Only the difference is distributed: with Uplata 1500 and Vozvrat 500, the buckets
            // below share 1000.
            if (this.Saldo_Uplata > this.Saldo_Vozvrat)
            {
                Decimal addSaldo;
                Saldo_Uplata = Saldo_Uplata - Saldo_Vozvrat;
                //Уплата в счет погашения имеющейся задолженности по НДФЛ
                //Сначала просроченная в часть КБК 182 1 01 02 090 01 1000 110)
                if (sv.Group01.Uplata_KBK_209 > 0) // сж2 по кбк 209
                {
                    // Each bucket takes the smaller of its own Uplata_KBK value and what remains,
                    // so buckets earlier in the sequence are filled first. Example: with 1000
                    // remaining and Uplata_KBK_209 = 300, this writes 300 and leaves 700 for the
                    // next positive bucket.
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_209, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102090011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    // Reaching zero ends the method, so later buckets never receive a row once the
                    // surplus is used up.
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Zero or negative bucket values fail this outer test and are skipped entirely,
                // leaving the remainder for the next bucket.
                if (sv.Group01.Uplata_KBK_211 > 0) // сж2 по кбк 211
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_211, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102110011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 2111, 2112 and 2113 buckets follow 211 in fixed order. Each row still
                // carries decl's OKTMO, not a per-row value.
                if (sv.Group01.Uplata_KBK_2111 > 0) // сж2 по кбк 2111
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2111, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102111011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Example: 200 left after 2111 and Uplata_KBK_2112 = 500 writes 200 here and
                // returns, so 2113 and everything after it get nothing.
                if (sv.Group01.Uplata_KBK_2112 > 0) // сж2 по кбк 2112
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2112, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102112011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 2113 bucket closes the first run of Group01 buckets; the 205, 210 and 210x
                // buckets come next.
                if (sv.Group01.Uplata_KBK_2113 > 0) // сж2 по кбк 2113
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2113, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102113011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The Group01 buckets 205, 210, 2101, 2102 and 2103 are drawn in that order.
                // Swapping blocks changes which KBK receives money whenever the surplus is smaller
                // than their combined caps.
                if (sv.Group01.Uplata_KBK_205 > 0) // сж2 по кбк 205
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_205, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102050011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Like the others, this bucket reads Group01 only; the Group02 to Group05 values
                // under the same name are not consulted here.
                if (sv.Group01.Uplata_KBK_210 > 0) // сж2 по кбк 210
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_210, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102100011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Example: 150 left and Uplata_KBK_2101 = 150 writes exactly 150, and the equality
                // test then returns.
                if (sv.Group01.Uplata_KBK_2101 > 0) // сж2 по кбк 2101
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2101, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102101011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 2102 bucket draws Group01's value under decl's OKTMO, as every Uplata row in
                // this method does.
                if (sv.Group01.Uplata_KBK_2102 > 0) // сж2 по кбк 2102
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2102, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102102011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 2103 bucket is the last of the 210x run before the sequence turns to
                // Group02.
                if (sv.Group01.Uplata_KBK_2103 > 0) // сж2 по кбк 2103
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_2103, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102103011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // This bucket reads Group02 but sits between Group01 buckets. Its priority comes
                // from its position in the sequence, not from its group.
                if (sv.Group02.Uplata_KBK_206 > 0) // сж2 по кбк 206
                {
                    addSaldo = Math.Min(sv.Group02.Uplata_KBK_206, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102060011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The sequence returns to Group01 for 208, 215, 216 and 217, in that order.
                if (sv.Group01.Uplata_KBK_208 > 0) // сж2 по кбк 208
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_208, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102080011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Example: 80 left with Uplata_KBK_215 = 50 writes 50 and carries 30 on to the 216
                // bucket.
                if (sv.Group01.Uplata_KBK_215 > 0) // сж2 по кбк 215
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_215, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102150011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 216 bucket comes from Group01, as does 217 after it.
                if (sv.Group01.Uplata_KBK_216 > 0) // сж2 по кбк 216
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_216, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102160011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // After 217 the sequence moves to Group02's 218.
                if (sv.Group01.Uplata_KBK_217 > 0) // сж2 по кбк 217
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_217, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102170011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 218 bucket is taken from Group02; its Group01 counterpart is never read in
                // this method.
                if (sv.Group02.Uplata_KBK_218 > 0) // сж2 по кбк 218
                {
                    addSaldo = Math.Min(sv.Group02.Uplata_KBK_218, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102180011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 203 cap sums Uplata_KBK_203 over Group01, Group02, Group04 and Group05;
                // Group03 is not included. Example: 100, 0, 50 and 25 give a cap of 175. The same
                // sum appears in the test and in Math.Min, so both expressions must change
                // together.
                if (sv.Group01.Uplata_KBK_203 + sv.Group02.Uplata_KBK_203 + sv.Group04.Uplata_KBK_203 + sv.Group05.Uplata_KBK_203 > 0) // сж2 по кбк 203
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_203 + sv.Group02.Uplata_KBK_203 + sv.Group04.Uplata_KBK_203 + sv.Group05.Uplata_KBK_203, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102030011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Group02's 224, 214 and 213 buckets come next, in that non-numeric order.
                if (sv.Group02.Uplata_KBK_224 > 0) // сж2 по кбк 224
                {
                    addSaldo = Math.Min(sv.Group02.Uplata_KBK_224, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102240011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 214 bucket reads Group02 only.
                if (sv.Group02.Uplata_KBK_214 > 0) // сж2 по кбк 214
                {
                    addSaldo = Math.Min(sv.Group02.Uplata_KBK_214, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102140011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Example: 40 left and Uplata_KBK_213 = 100 writes 40 and returns before any
                // Group03 bucket.
                if (sv.Group02.Uplata_KBK_213 > 0) // сж2 по кбк 213
                {
                    addSaldo = Math.Min(sv.Group02.Uplata_KBK_213, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102130011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Group03 supplies the 220, 221, 222 and 223 buckets, taken in numeric order here.
                if (sv.Group03.Uplata_KBK_220 > 0) // сж2 по кбк 220
                {
                    addSaldo = Math.Min(sv.Group03.Uplata_KBK_220, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102200011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 221 bucket, from Group03.
                if (sv.Group03.Uplata_KBK_221 > 0) // сж2 по кбк 221
                {
                    addSaldo = Math.Min(sv.Group03.Uplata_KBK_221, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102210011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 222 bucket, from Group03.
                if (sv.Group03.Uplata_KBK_222 > 0) // сж2 по кбк 222
                {
                    addSaldo = Math.Min(sv.Group03.Uplata_KBK_222, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102220011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The 223 bucket is the last Group03-only bucket; only the pooled 212 bucket
                // remains after it.
                if (sv.Group03.Uplata_KBK_223 > 0) // сж2 по кбк 223
                {
                    addSaldo = Math.Min(sv.Group03.Uplata_KBK_223, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102230011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // The last bucket's cap sums Uplata_KBK_212 over Group01, Group02 and Group03.
                // Anything still left after it is dropped: the method ends without another row, so
                // the Uplata rows can total less than the surplus.
                if (sv.Group01.Uplata_KBK_212 + sv.Group02.Uplata_KBK_212 + sv.Group03.Uplata_KBK_212 > 0) // сж2 по кбк 212
                {
                    addSaldo = Math.Min(sv.Group01.Uplata_KBK_212 + sv.Group02.Uplata_KBK_212 + sv.Group03.Uplata_KBK_212, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102120011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

            }
            else // Saldo_Uplata < Saldo_Vozvrat
            {
                decimal addSaldo;
                // Reached only when Vozvrat strictly exceeds Uplata, since the decimal comparisons
                // above leave no other case. Example: Uplata 200 and Vozvrat 900 leave 700, spread
                // over Pril1 rows instead of being written under decl's OKTMO.
                Saldo_Vozvrat = Saldo_Vozvrat - Saldo_Uplata;
                // The first four Vozvrat buckets are tried only when Group01.N16 is positive. The
                // 201 bucket after this block runs either way.
                if (sv.Group01.N16 > 0)
                {
                    if (sv.Group01.Vozv_KBK_217 > 0)
                    {
                        // addSaldo caps this bucket at the smaller of Vozv_KBK_217 and what
                        // remains, and each matching row takes up to its N85. Example: cap 400
                        // with rows of N85 250 then 300 writes 250 and 150, each under that row's
                        // S50. addSaldo ends at 0 and Saldo_Vozvrat drops by 400.
                        addSaldo = Math.Min(sv.Group01.Vozv_KBK_217, Saldo_Vozvrat);
                        // Every row is visited even after addSaldo reaches zero; the addSaldo test
                        // only stops further rows from being written.
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0)
                            {
                                // Only rows whose S10 is one of these five strings qualify for the
                                // Group01 Vozvrat buckets. The same set is repeated in each
                                // Group01 block below.
                                if (el.S10 == "010" || el.S10 == "008" || el.S10 == "002" || el.S10 == "026" || el.S10 == "027")
                                {
                                    if (el.N85 > 0)
                                    {
                                        var rec = new TList1();
                                        rec.KBK = "18210102170011000110";
                                        rec.OKTMO = el.S50;
                                        rec.Vozvrat = Math.Min(addSaldo, el.N85);
                                        // Rows of one bucket add up to at most addSaldo, which
                                        // started no larger than Saldo_Vozvrat, so this
                                        // subtraction cannot go below zero.
                                        Saldo_Vozvrat -= rec.Vozvrat;
                                        rec.Uplata = 0;
                                        ListP1.Add(rec);
                                        // This equals addSaldo minus the amount just written,
                                        // because that amount is the smaller of the two.
                                        addSaldo = Math.Max(0, addSaldo - el.N85);
                                    }
                                }
                            }
                        }
                        // Checked only after the loop, so a bucket always finishes its pass over
                        // the rows before the method can return.
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group01.Vozv_KBK_216 > 0)
                    {
                        // The 216 bucket uses column N84 of the same rows; 215 below uses N83 and
                        // 208 uses N82, each with the same five-string S10 filter.
                        addSaldo = Math.Min(sv.Group01.Vozv_KBK_216, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0)
                            {
                                if (el.S10 == "010" || el.S10 == "008" || el.S10 == "002" || el.S10 == "026" || el.S10 == "027")
                                {
                                    if (el.N84 > 0)
                                    {
                                        var rec = new TList1();
                                        rec.KBK = "18210102160011000110";
                                        rec.OKTMO = el.S50;
                                        rec.Vozvrat = Math.Min(addSaldo, el.N84);
                                        Saldo_Vozvrat -= rec.Vozvrat;
                                        rec.Uplata = 0;
                                        ListP1.Add(rec);
                                        addSaldo = Math.Max(0, addSaldo - el.N84);
                                    }
                                }
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group01.Vozv_KBK_215 > 0)
                    {
                        // Example: cap 100 with one matching row of N83 60 writes 60. The other 40
                        // of the cap is lost to this bucket but stays in Saldo_Vozvrat for later
                        // ones.
                        addSaldo = Math.Min(sv.Group01.Vozv_KBK_215, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0)
                            {
                                if (el.S10 == "010" || el.S10 == "008" || el.S10 == "002" || el.S10 == "026" || el.S10 == "027")
                                {
                                    if (el.N83 > 0)
                                    {
                                        var rec = new TList1();
                                        rec.KBK = "18210102150011000110";
                                        rec.OKTMO = el.S50;
                                        rec.Vozvrat = Math.Min(addSaldo, el.N83);
                                        Saldo_Vozvrat -= rec.Vozvrat;
                                        rec.Uplata = 0;
                                        ListP1.Add(rec);
                                        addSaldo = Math.Max(0, addSaldo - el.N83);
                                    }
                                }
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group01.Vozv_KBK_208 > 0)
                    {
                        // The 208 bucket is the last one gated by Group01.N16.
                        addSaldo = Math.Min(sv.Group01.Vozv_KBK_208, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0)
                            {
                                if (el.S10 == "010" || el.S10 == "008" || el.S10 == "002" || el.S10 == "026" || el.S10 == "027")
                                {
                                    if (el.N82 > 0)
                                    {
                                        var rec = new TList1();
                                        rec.KBK = "18210102080011000110";
                                        rec.OKTMO = el.S50;
                                        rec.Vozvrat = Math.Min(addSaldo, el.N82);
                                        Saldo_Vozvrat -= rec.Vozvrat;
                                        rec.Uplata = 0;
                                        ListP1.Add(rec);
                                        addSaldo = Math.Max(0, addSaldo - el.N82);
                                    }
                                }
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                }
                // Group01's 201 bucket reads column N81 and lies outside the N16 test, so it runs
                // even when Group01.N16 is zero or negative.
                if (sv.Group01.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group01.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0)
                        {
                            if (el.S10 == "010" || el.S10 == "008" || el.S10 == "002" || el.S10 == "026" || el.S10 == "027")
                            {
                                if (el.N81 > 0)
                                {
                                    var rec = new TList1();
                                    rec.KBK = "18210102010011000110";
                                    rec.OKTMO = el.S50;
                                    rec.Vozvrat = Math.Min(addSaldo, el.N81);
                                    Saldo_Vozvrat -= rec.Vozvrat;
                                    rec.Uplata = 0;
                                    ListP1.Add(rec);
                                    addSaldo = Math.Max(0, addSaldo - el.N81);
                                }
                            }
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // Group02's 218 and 201 buckets use a nine-string S10 set, disjoint from the
                // Group01 set, taking columns N82 and N81 respectively.
                if (sv.Group02.Vozv_KBK_218 > 0)
                {
                    addSaldo = Math.Min(sv.Group02.Vozv_KBK_218, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0)
                        {
                            if (el.S10 == "018" || el.S10 == "017" || el.S10 == "003" || el.S10 == "030" || el.S10 == "009" || el.S10 == "031" || el.S10 == "033" || el.S10 == "034" || el.S10 == "035")
                            {
                                if (el.N82 > 0)
                                {
                                    var rec = new TList1();
                                    rec.KBK = "18210102180011000110";
                                    rec.OKTMO = el.S50;
                                    rec.Vozvrat = Math.Min(addSaldo, el.N82);
                                    Saldo_Vozvrat -= rec.Vozvrat;
                                    rec.Uplata = 0;
                                    ListP1.Add(rec);
                                    addSaldo = Math.Max(0, addSaldo - el.N82);
                                }
                            }
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // Example: cap 300 with matching rows of N81 100 and 500 writes 100 and 200.
                if (sv.Group02.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group02.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0)
                        {
                            if (el.S10 == "018" || el.S10 == "017" || el.S10 == "003" || el.S10 == "030" || el.S10 == "009" || el.S10 == "031" || el.S10 == "033" || el.S10 == "034" || el.S10 == "035")
                            {
                                if (el.N81 > 0)
                                {
                                    var rec = new TList1();
                                    // This is the same KBK string as Group01's 201 bucket, so rows
                                    // from both buckets that share an S50 are merged by DopSaldo.
                                    rec.KBK = "18210102010011000110";
                                    rec.OKTMO = el.S50;
                                    rec.Vozvrat = Math.Min(addSaldo, el.N81);
                                    Saldo_Vozvrat -= rec.Vozvrat;
                                    rec.Uplata = 0;
                                    ListP1.Add(rec);
                                    addSaldo = Math.Max(0, addSaldo - el.N81);
                                }
                            }
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // Group02's 224, 214 and 213 buckets each accept one S10 value: 224 takes "032"
                // rows with column N80, and 214 and 213 take "001" rows with N82 and N81.
                if (sv.Group02.Vozv_KBK_224 > 0)
                {
                    addSaldo = Math.Min(sv.Group02.Vozv_KBK_224, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        // These are the same checks as the nested blocks above, in one condition.
                        // && short-circuits, so the S10 and column tests are skipped once addSaldo
                        // is zero.
                        if (addSaldo > 0 && el.S10 == "032" && el.N80 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102240011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N80);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N80);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // The 214 bucket, from "001" rows' N82.
                if (sv.Group02.Vozv_KBK_214 > 0)
                {
                    addSaldo = Math.Min(sv.Group02.Vozv_KBK_214, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "001" && el.N82 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102140011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N82);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N82);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // The 213 bucket draws the same "001" rows as 214 but from N81, so one Pril1 row
                // can feed both buckets.
                if (sv.Group02.Vozv_KBK_213 > 0)
                {
                    addSaldo = Math.Min(sv.Group02.Vozv_KBK_213, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "001" && el.N81 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102130011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N81);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N81);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // Group03 buckets pair S10 values with columns: 222 and 220 use "036" with N82 and
                // N81, and 223 and 221 use "037" with N82 and N81. The order here is 222, 220,
                // 223, 221.
                if (sv.Group03.Vozv_KBK_222 > 0)
                {
                    addSaldo = Math.Min(sv.Group03.Vozv_KBK_222, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "036" && el.N82 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102220011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N82);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N82);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // The 220 bucket reads N81 of "036" rows.
                if (sv.Group03.Vozv_KBK_220 > 0)
                {
                    addSaldo = Math.Min(sv.Group03.Vozv_KBK_220, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "036" && el.N81 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102200011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N81);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N81);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // The 223 bucket reads N82 of "037" rows.
                if (sv.Group03.Vozv_KBK_223 > 0)
                {
                    addSaldo = Math.Min(sv.Group03.Vozv_KBK_223, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "037" && el.N82 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102230011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N82);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N82);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }
                // The 221 bucket reads N81 of "037" rows and is the last Group03 bucket.
                if (sv.Group03.Vozv_KBK_221 > 0)
                {
                    addSaldo = Math.Min(sv.Group03.Vozv_KBK_221, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "037" && el.N81 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102210011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N81);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N81);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }

                // Group04's 201 bucket takes column N80 from rows whose S10 is "019", "038", "039"
                // or "040", and writes the same KBK as the other 201 buckets.
                if (sv.Group04.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group04.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0)
                        {
                            if (el.S10 == "019" || el.S10 == "038" || el.S10 == "039" || el.S10 == "040")
                            {
                                if (el.N80 > 0)
                                {
                                    var rec = new TList1();
                                    rec.KBK = "18210102010011000110";
                                    rec.OKTMO = el.S50;
                                    rec.Vozvrat = Math.Min(addSaldo, el.N80);
                                    Saldo_Vozvrat -= rec.Vozvrat;
                                    rec.Uplata = 0;
                                    ListP1.Add(rec);
                                    addSaldo = Math.Max(0, addSaldo - el.N80);
                                }
                            }
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }

                // Group05's 201 bucket is the last one, reading N80 of "025" rows. Any Vozvrat
                // left after it is not written to the list.
                if (sv.Group05.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group05.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "025" && el.N80 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102010011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N80);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N80);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }





            }
        }

        /// <summary>
        /// Same scheme as MakeList over Group06 to Group11, with Group06_IPNR deducted from Group06
        /// in place of Group01_007 from Group01. It appends to the same ListP1, so calling both
        /// methods on one instance collects both sets of rows. The two saldo fields are overwritten
        /// at the start.
        /// </summary>
        public void MakeListNR(InputClasses.DeclarationClass decl, SvodSum sv)
        {
            string OKTMO = decl.PersonInfo.OKTMO;
            // Group06 counts only its N15 above Group06_IPNR.N15, clamped at zero: 300 against 100
            // adds 200, and 100 against 300 adds 0.
            this.Saldo_Uplata = sv.Group11.N15 + sv.Group10.N15 + sv.Group09.N15 + sv.Group08.N15 + sv.Group07.N15 + Math.Max(0, sv.Group06.N15 - sv.Group06_IPNR.N15);
            // All six groups add their N16 unchanged.
            this.Saldo_Vozvrat = sv.Group11.N16 + sv.Group10.N16 + sv.Group09.N16 + sv.Group08.N16 + sv.Group07.N16 + sv.Group06.N16;

            // Equal totals again write a single zero row under decl's OKTMO and the 203 KBK
            // string.
            if (this.Saldo_Uplata == this.Saldo_Vozvrat)
            {
                var rec = new TList1();
                rec.KBK = "18210102030011000110";
                rec.OKTMO = OKTMO;
                rec.Vozvrat = 0;
                rec.Uplata = 0;
                ListP1.Add(rec);
                return;
            }
            if (this.Saldo_Uplata > this.Saldo_Vozvrat)
            {
                decimal addSaldo;
                // Example: Uplata 1200 and Vozvrat 200 leave 1000 for the buckets below.
                Saldo_Uplata = Saldo_Uplata - Saldo_Vozvrat;
                if (sv.Group08.N15 > 0) // есть сумма положительной корректировки в части НА
                {
                    //Уплата в счет погашения имеющейся задолженности по НДФЛ в части НА
                    if (sv.Group08.Uplata_KBK_212 > 0) // сж8 по кбк 212
                    {
                        // Group08's five buckets, 212, 217, 216, 215 and 208, are tried only when
                        // Group08.N15 is positive. Each takes at most its Uplata_KBK value and
                        // what remains, in this order.
                        addSaldo = Math.Min(sv.Group08.Uplata_KBK_212, Saldo_Uplata);
                        if (addSaldo > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102120011000110";
                            rec.OKTMO = OKTMO;
                            rec.Vozvrat = 0;
                            rec.Uplata = addSaldo;
                            ListP1.Add(rec);
                        }
                        Saldo_Uplata -= addSaldo;
                        if (Saldo_Uplata == 0) return;
                    }

                    // Example: 500 left after 212 and Uplata_KBK_217 = 120 writes 120 and passes
                    // 380 on to 216.
                    if (sv.Group08.Uplata_KBK_217 > 0) // сж8 по кбк 217
                    {
                        addSaldo = Math.Min(sv.Group08.Uplata_KBK_217, Saldo_Uplata);
                        if (addSaldo > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102170011000110";
                            rec.OKTMO = OKTMO;
                            rec.Vozvrat = 0;
                            rec.Uplata = addSaldo;
                            ListP1.Add(rec);
                        }
                        Saldo_Uplata -= addSaldo;
                        if (Saldo_Uplata == 0) return;
                    }

                    // The 216 bucket, Group08 only.
                    if (sv.Group08.Uplata_KBK_216 > 0) // сж8 по кбк 216
                    {
                        addSaldo = Math.Min(sv.Group08.Uplata_KBK_216, Saldo_Uplata);
                        if (addSaldo > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102160011000110";
                            rec.OKTMO = OKTMO;
                            rec.Vozvrat = 0;
                            rec.Uplata = addSaldo;
                            ListP1.Add(rec);
                        }
                        Saldo_Uplata -= addSaldo;
                        if (Saldo_Uplata == 0) return;
                    }

                    // The 215 bucket, Group08 only.
                    if (sv.Group08.Uplata_KBK_215 > 0) // сж8 по кбк 215
                    {
                        addSaldo = Math.Min(sv.Group08.Uplata_KBK_215, Saldo_Uplata);
                        if (addSaldo > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102150011000110";
                            rec.OKTMO = OKTMO;
                            rec.Vozvrat = 0;
                            rec.Uplata = addSaldo;
                            ListP1.Add(rec);
                        }
                        Saldo_Uplata -= addSaldo;
                        if (Saldo_Uplata == 0) return;
                    }

                    // The 208 bucket is the last one inside the Group08.N15 test.
                    if (sv.Group08.Uplata_KBK_208 > 0) // сж8 по кбк 208
                    {
                        addSaldo = Math.Min(sv.Group08.Uplata_KBK_208, Saldo_Uplata);
                        if (addSaldo > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102080011000110";
                            rec.OKTMO = OKTMO;
                            rec.Vozvrat = 0;
                            rec.Uplata = addSaldo;
                            ListP1.Add(rec);
                        }
                        Saldo_Uplata -= addSaldo;
                        if (Saldo_Uplata == 0) return;
                    }

                }

                // Runs whether or not Group08.N15 was positive. The cap sums Uplata_KBK_203 over
                // Group06, Group07, Group08, Group09 and Group11, leaving out Group10. Group08
                // counts here even if its own buckets above were skipped.
                if (sv.Group06.Uplata_KBK_203 + sv.Group07.Uplata_KBK_203 + sv.Group08.Uplata_KBK_203 + sv.Group09.Uplata_KBK_203 + sv.Group11.Uplata_KBK_203 > 0) // сж11 по кбк 203
                {
                    addSaldo = Math.Min(sv.Group06.Uplata_KBK_203 + sv.Group07.Uplata_KBK_203 + sv.Group08.Uplata_KBK_203 + sv.Group09.Uplata_KBK_203 + sv.Group11.Uplata_KBK_203, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102030011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // Group10 supplies only the 219 and 206 buckets, tried last.
                if (sv.Group10.Uplata_KBK_219 > 0) // сж11 по кбк 219
                {
                    addSaldo = Math.Min(sv.Group10.Uplata_KBK_219, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102190011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }

                // If the surplus exceeds every cap, the amount left after this bucket is not
                // written.
                if (sv.Group10.Uplata_KBK_206 > 0) // сж11 по кбк 206
                {
                    addSaldo = Math.Min(sv.Group10.Uplata_KBK_206, Saldo_Uplata);
                    if (addSaldo > 0)
                    {
                        var rec = new TList1();
                        rec.KBK = "18210102060011000110";
                        rec.OKTMO = OKTMO;
                        rec.Vozvrat = 0;
                        rec.Uplata = addSaldo;
                        ListP1.Add(rec);
                    }
                    Saldo_Uplata -= addSaldo;
                    if (Saldo_Uplata == 0) return;
                }
            }
            else // Saldo_Uplata < Saldo_Vozvrat
            {
                decimal addSaldo;
                // Vozvrat surplus after netting: Uplata 100 and Vozvrat 400 leave 300 for the
                // Pril1 rows.
                Saldo_Vozvrat = Saldo_Vozvrat - Saldo_Uplata;
                // Group08's 217, 216, 215 and 208 buckets run only when Group08.N16 is positive.
                // They draw on "016" rows using columns N85, N84, N83 and N82 in turn.
                if (sv.Group08.N16 > 0)
                {
                    if (sv.Group08.Vozv_KBK_217 > 0)
                    {
                        addSaldo = Math.Min(sv.Group08.Vozv_KBK_217, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            // Rows with any other S10 are passed over, so a positive cap with no
                            // "016" rows writes nothing and leaves Saldo_Vozvrat unchanged.
                            if (addSaldo > 0 && el.S10 == "016" && el.N85 > 0)
                            {
                                var rec = new TList1();
                                rec.KBK = "18210102170011000110";
                                rec.OKTMO = el.S50;
                                rec.Vozvrat = Math.Min(addSaldo, el.N85);
                                Saldo_Vozvrat -= rec.Vozvrat;
                                rec.Uplata = 0;
                                ListP1.Add(rec);
                                addSaldo = Math.Max(0, addSaldo - el.N85);
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group08.Vozv_KBK_216 > 0)
                    {
                        // The 216 bucket, from N84 of "016" rows.
                        addSaldo = Math.Min(sv.Group08.Vozv_KBK_216, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0 && el.S10 == "016" && el.N84 > 0)
                            {
                                var rec = new TList1();
                                rec.KBK = "18210102160011000110";
                                rec.OKTMO = el.S50;
                                rec.Vozvrat = Math.Min(addSaldo, el.N84);
                                Saldo_Vozvrat -= rec.Vozvrat;
                                rec.Uplata = 0;
                                ListP1.Add(rec);
                                addSaldo = Math.Max(0, addSaldo - el.N84);
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group08.Vozv_KBK_215 > 0)
                    {
                        // The 215 bucket, from N83 of "016" rows.
                        addSaldo = Math.Min(sv.Group08.Vozv_KBK_215, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0 && el.S10 == "016" && el.N83 > 0)
                            {
                                var rec = new TList1();
                                rec.KBK = "18210102150011000110";
                                rec.OKTMO = el.S50;
                                rec.Vozvrat = Math.Min(addSaldo, el.N83);
                                Saldo_Vozvrat -= rec.Vozvrat;
                                rec.Uplata = 0;
                                ListP1.Add(rec);
                                addSaldo = Math.Max(0, addSaldo - el.N83);
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                    if (sv.Group08.Vozv_KBK_208 > 0)
                    {
                        // The 208 bucket, from N82 of "016" rows, is the last one gated by
                        // Group08.N16.
                        addSaldo = Math.Min(sv.Group08.Vozv_KBK_208, Saldo_Vozvrat);
                        foreach (var el in sv.svodSumPril1.Arr)
                        {
                            if (addSaldo > 0 && el.S10 == "016" && el.N82 > 0)
                            {
                                var rec = new TList1();
                                rec.KBK = "18210102080011000110";
                                rec.OKTMO = el.S50;
                                rec.Vozvrat = Math.Min(addSaldo, el.N82);
                                Saldo_Vozvrat -= rec.Vozvrat;
                                rec.Uplata = 0;
                                ListP1.Add(rec);
                                addSaldo = Math.Max(0, addSaldo - el.N82);
                            }
                        }
                        if (Saldo_Vozvrat == 0) return;
                    }
                }

                // Group08's 201 bucket uses column N81 of "016" rows and runs regardless of
                // Group08.N16.
                if (sv.Group08.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group08.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        if (addSaldo > 0 && el.S10 == "016" && el.N81 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102010011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N81);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N81);
                        }
                    }
                    if (Saldo_Vozvrat == 0) return;
                }

                // The last bucket pools Vozv_KBK_201 from Group06, Group07, Group09 and Group11,
                // and accepts every row except those with S10 "015" or "016", taking column N80.
                // Example: cap 500 with rows of N80 200, 0 and 400 writes 200 and 300, skipping
                // the zero row.
                if (sv.Group06.Vozv_KBK_201 + sv.Group07.Vozv_KBK_201 + sv.Group09.Vozv_KBK_201 + sv.Group11.Vozv_KBK_201 > 0)
                {
                    addSaldo = Math.Min(sv.Group06.Vozv_KBK_201 + sv.Group07.Vozv_KBK_201 + sv.Group09.Vozv_KBK_201 + sv.Group11.Vozv_KBK_201, Saldo_Vozvrat);
                    foreach (var el in sv.svodSumPril1.Arr)
                    {
                        // No bucket in this method accepts S10 "015", so those rows never
                        // contribute to the list here.
                        if (addSaldo > 0 && el.S10 != "015" && el.S10 != "016" && el.N80 > 0)
                        {
                            var rec = new TList1();
                            rec.KBK = "18210102010011000110";
                            rec.OKTMO = el.S50;
                            rec.Vozvrat = Math.Min(addSaldo, el.N80);
                            Saldo_Vozvrat -= rec.Vozvrat;
                            rec.Uplata = 0;
                            ListP1.Add(rec);
                            addSaldo = Math.Max(0, addSaldo - el.N80);
                        }
                    }
                    // Any remainder after this bucket is not written.
                    if (Saldo_Vozvrat == 0) return;
                }



            }
        }



    }
}
