/*
 * Holds the Czech interface text for the settings page of a shop's social-network module. The page
 * covers three areas: a link to the shop's Facebook page, with its position and display style;
 * sharing buttons on product detail pages; and the info panels that introduce each tab. Each entry
 * is one string holding a bracketed key, an equals sign and the text to show. The key names a
 * control or help item, and suffixes such as .ToolTip and .Title give further texts for the same
 * item. Tooltip values break lines with \n, while help and info-panel values carry HTML tags such
 * as p, br, b, code, font and a.
 */
namespace Quaretix.InShop.Designer.Languages {
    /// <summary>
    /// The class has no instance fields, so all of its text lives in the one static array and is
    /// reached through the type name.
    /// </summary>
    public class SocialNetworksTextTable {
        /// <summary>
        /// The empty public constructor creates an object with no state of its own; everything the
        /// type offers is available through the static field without an instance.
        /// </summary>
        public SocialNetworksTextTable() { }
        public static readonly string[] strings = new string[] { 
        /* 0*/ "[SocialNetworks.Title]=Sociální sítě",
        /* 1*/ "[SocialNetworks.txDescription]=Umožněte zákazníkům sdílet na sociálních sítích obsah Vašeho eshopu. Pomocí nastavení můžete zobrazit odkaz na facebook stránku Vašeho eshopu a přidat tlačítka I like, Tweet a další pro sdílení na populárních sociálních sítích",
        /* 2*/ "[SocialNetworks.cbPosition.down]=v patičce stránky",
        /* 3*/ "[SocialNetworks.cbPosition.left]=v levém sloupci stránky",
        /* 4*/ "[SocialNetworks.cbPosition.right]=v pravém sloupci stránky",
        /* 5*/ "[SocialNetworks.chbShowProfile]=Zobrazovat odkaz na Facebook stránku",
        /* 6*/ "[SocialNetworks.hlpShowFaceobbokProfile]=Zapnutím volby zpřístupníte na stránkách eshopu odkaz na Facebook stránku",
        /* 7*/ "[SocialNetworks.hlpShowFaceobbokProfile.ToolTip]=Zapnutím volby zpřístupníte na stránkách eshopu odkaz na Facebook stránku",
        /* 8*/ "[SocialNetworks.chbShowProfile.ToolTip]=Zapnutím volby zpřístupníte na stránkách eshopu odkaz na Facebook stránku",
        /* 9*/ "[SocialNetworks.hlpShowFaceobbokProfile.Title]=Zapnutí zobrazení odkazu na Facebook stránku",
        /*10*/ "[SocialNetworks.tpFacebookProfile]=Odkaz na Facebook stránku",
        /*11*/ "[SocialNetworks.lPosition]=Umístění odkazu",
        /*12*/ "[SocialNetworks.hlpProfilePosition]=Odkaz na Facebook stránku je možné vložit do pravého sloupce, levého sloupce nebo do zápatí eshopu",
        /*13*/ "[SocialNetworks.hlpProfilePosition.ToolTip]=Zvolte umístění, kde se má odkaz na facebook stránku zobrazit.\nJe možné jej vložit do pravého sloupce, levého sloupce nebo do zápatí eshopu",
        /*14*/ "[SocialNetworks.cbPosition.ToolTip]=Odkaz na Facebook stránku je možné vložit do pravého sloupce, levého sloupce nebo do zápatí eshopu",
        /*15*/ "[SocialNetworks.hlpProfilePosition.Title]=Umístění odkazu",
        /*16*/ "[SocialNetworks.gbShowProfileSkin]=Způsob zobrazení odkazu",
        /*17*/ "[SocialNetworks.rbStandardSkin]=Plugin jen s logem a názvem stránky",
        /*18*/ "[SocialNetworks.rbWithFaces]=Plugin s názvem a logem stránky včetně seznamu fanoušků",
        /*19*/ "[SocialNetworks.rbCustomSkin]=Vlastní kód pro odkaz na Facebook stránku",
        /*20*/ "[SocialNetworks.hlpStandardBox]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu s logem a názvem stránky bez seznamu nejnovějších fanoušků",
        /*21*/ "[SocialNetworks.hlpStandardBox.ToolTip]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu\ns logem a názvem stránky bez seznamu nejnovějších fanoušků",
        /*22*/ "[SocialNetworks.rbStandardSkin.ToolTip]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu\ns logem a názvem stránky bez seznamu nejnovějších fanoušků",
        /*23*/ "[SocialNetworks.rbWithFaces.toolTip]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu\ns logem a názvem stránky včetně seznamu nejnovějších fanoušků",
        /*24*/ "[SocialNetworks.hlpWithFaces]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu s logem a názvem stránky včetně seznamu nejnovějších fanoušků",
        /*25*/ "[SocialNetworks.hlpWithFaces.ToolTip]=Odkaz bude zobrazen v pododbě standardního Facebook Likeboxu\n s logem a názvem stránky včetně seznamu nejnovějších fanoušků",
        /*26*/ "[SocialNetworks.rbCustomSkin.ToolTip]=Vlastní kód pro odkaz na Facebook stránku. Můžete si vygenerovat svůj kód přímo na stránkách Facebooku",
        /*27*/ "[SocialNetworks.hlpCustomSkin]=Vlastní kód pro odkaz na Facebook stránku. Můžete si vygenerovat svůj kód přímo na stránkách Facebooku",
        /*28*/ "[SocialNetworks.hlpCustomSkin.ToolTip]=Vlastní kód pro odkaz na Facebook stránku.\nMůžete si vygenerovat svůj kód přímo na stránkách Facebooku",
        /*29*/ "[SocialNetworks.hlpCustomSkin.Title]=Vlastní kód pro odkaz na Facebook stránku",
        /*30*/ "[SocialNetworks.hlpStandardBox.Title]=Plugin jen s logem a názvem stránky",
        /*31*/ "[SocialNetworks.hlpWithFaces.Title]=Plugin s názvem a logem stránky včetně seznamu fanoušků",
        /*32*/ "[SocialNetworks.infoPanelText]=<p><font color=\"CornflowerBlue\" size=\"12pt\">Modul Sociální sítě</font><br>Nastavení modulu Vám umožní propojit Vaši prodejnu s Vaší stránkou na Facebooku a umožní sdílet stránky eshopu v sociálních sítích.<p><b>Nápověda</b> k jednotlivým sekcím nastavení se zobrazí po najetí myší na ikonu <b>otazníku</b> u příslušné sekce.</p>",
        /*33*/ "[SocialNetworks.infoPanelProfile]=<p><font color=\"CornflowerBlue\" size=\"12pt\">Odkaz na stránku Facebook</font> <br>Pomocí nastavení na této záložce vložíte na stránky eshopu odkaz na Facebook stránku Vašeho eshopu.</p>",
        /*34*/ "[SocialNetworks.infoPanelLike]=<p><font color=\"CornflowerBlue\" size=\"12pt\">Sdílení obsahu na sociálních sítích</font> <br>pomocí nastavení si můžete nadefinovat zobrazení tlačítek na detailu výrobků pro sdílení v sociálních sítích.</p>",
        /*35*/ "[SocialNetworks.eProfileUrl.LabelText]=Url adresa facebook stránky",
        /*36*/ "[SocialNetworks.hlpFacebookLink.Title]=Url adresa facebook stránky",
        /*37*/ "[SocialNetworks.hlpFacebookLink]=Zadejte url adresu facebook stránky eshopu. Url můžete získat např. tak, že ve svém prohlížeči zobrazíte facebook stránku eshopu a zkopírujete adresu z adresního řádku prohlížeče.",
        /*38*/ "[SocialNetworks.hlpFacebookLink.ToolTip]=Zadejte url adresu facebook stránky eshopu. Url můžete získat např. tak, že ve svém prohlížeči zobrazíte facebook stránku eshopu a zkopírujete adresu z adresního řádku prohlížeče.",
        /*39*/ "[SocialNetworks.eProfileUrl.Tooltip]=Zadejte url adresu facebook stránky eshopu. Url můžete získat např. tak, že ve svém prohlížeči zobrazíte facebook stránku eshopu a zkopírujete adresu z adresního řádku prohlížeče.",
        /*40*/ "[SocialNetworks.chbShowILike]=Zobrazovat tlačíka pro sdílení v sociálních sítích na detailu výrobku",
        /*41*/ "[SocialNetworks.rbStandardLike]=Zobrazovat standardní  tlačítka",
        /*42*/ "[SocialNetworks.chbLikeFacebook]=Tlačítko Líbí se mi (Facebook)",
        /*43*/ "[SocialNetworks.chbLikeGoogle]=Tlačítko +1 (Google+)",
        /*44*/ "[SocialNetworks.chbLikeTweet]=Tlačítko Tweet (Twitter)",
        /*45*/ "[SocialNetworks.chbLikeFacebook.ToolTip]=Tlačítko Líbí se mi (Facebook)",
        /*46*/ "[SocialNetworks.chbLikeGoogle.ToolTip]=Tlačítko +1 (Google+)",
        /*47*/ "[SocialNetworks.chbLikeTweet.ToolTip]=Tlačítko Tweet (Twitter)",
        /*48*/ "[SocialNetworks.rbCustomLike]=Použít kód systému AddThis.com nebo vlastní kód",
        /*49*/ "[SocialNetworks.tbILikeBox]=Sdílení obsahu na sociálních sítích",
        /*50*/ "[SocialNetworks.hlpShowLikeOnDetail.Title]=Sdílení v sociálních sítích na detailu výrobku",
        /*51*/ "[SocialNetworks.hlpShowLikeOnDetail]=Zaškrtnutím volby <code>Zobrazovat tlačíka pro sdílení v sociálních sítích na detailu výrobku</code> umožníte zákazníkům sdílet odkaz na detail Vašich výrobků na sociálních sítích",
        /*52*/ "[SocialNetworks.hlpShowLikeOnDetail.ToolTip]=Zaškrtnutím umožníte zákazníkům sdílet odkaz na detail Vašich výrobků na sociálních sítích",
        /*53*/ "[SocialNetworks.chbShowILike.ToolTip]=Zaškrtnutím umožníte zákazníkům sdílet odkaz na detail Vašich výrobků na sociálních sítích",
        /*54*/ "[SocialNetworks.hlpShowStandardButtons.Title]=Zobrazení standardních  tlačítek",
        /*55*/ "[SocialNetworks.hlpShowStandardButtons]=Tato volba způsobí zobrazení tlačítek v obvyklé podobě, tj. vloží se kód dodávaný přímo provozovateli sociálních sítí.<br />Dále si můžete vybrat, které sociální sítě budete podporovat: Facebook, Google+, Twitter",
        /*56*/ "[SocialNetworks.hlpShowStandardButtons.ToolTip]=Tato volba způsobí zobrazení tlačítek v obvyklé podobě navržené přímo provozovateli sociálních sítí.\nDále si můžete vybrat, které sociální sítě budete podporovat: Facebook, Google+, Twitter",
        /*57*/ "[SocialNetworks.rbStandardLike.ToolTip]=Tato volba způsobí zobrazení tlačítek v obvyklé podobě, tj. vloží se kód dodávaný přímo provozovateli sociálních sítí.\nDále si můžete vybrat, které sociální sítě budete podporovat: Facebook, Google+, Twitter",
        /*58*/ "[SocialNetworks.hlpCustomLike.Title]=Vložení kódu systému AddThis.com nebo vlastního HTML kódu",
        /*59*/ "[SocialNetworks.hlpCustomLike]=<p>Tato volba umožňuje vložit vlastní HTML kód zobrazení tlačítek pro sdílení obsahu. Můžete využít služeb některých externích systému <a href='http://www.AddThis.com'>AddThis.com</a>, které podporují i další sociální sítě</p><p>Můžete také vložit nějaký svůj vlastní HTML kód</p>",
        /*60*/ "[SocialNetworks.hlpCustomLike.ToolTip]=Tato volba umožňuje vložit vlastní HTML kód zobrazení tlačítek pro sdílení obsahu.\nMůžete využít služeb některých externích systémů, např. AddThis.com, které podporují i další sociální sítě\nMůžete také vložit nějaký svůj vlastní HTML kód",
        /*61*/ "[SocialNetworks.txCustomLikeCode.ToolTip]=Zde můžete vložit vlastní HTML kód zobrazení tlačítek pro sdílení obsahu.\nMůžete využít služeb některých externích systémů, např. AddThis.com, které podporují i další sociální sítě.\nMůžete také vložit nějaký svůj vlastní HTML kód",
        /*62*/ "[SocialNetworks.rbCustomLike.ToolTip]=Tato volba umožňuje vložit vlastní HTML kód zobrazení tlačítek pro sdílení obsahu. Můžete využít služeb některých externích systému, které podporují i další sociální sítě</p><p>Můžete také vložit nějaký svůj vlastní HTML kód",
        };
    }
}
