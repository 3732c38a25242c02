/*
 * Prints an advert's IDs after waiting up to five seconds for server ones.
 */
using PriteVo;

var ad = args.Length > 0 ? new Advert(args[0]) : new Advert();
for (int i = 0; i < 50 && !ad.AdFromServer; i++) System.Threading.Thread.Sleep(100);
System.Console.WriteLine($"{ad.AppID} {ad.AdID} {ad.AdFromServer}");
