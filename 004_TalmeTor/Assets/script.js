// Turns YouTube links left in the page into embedded players.
function replaceYouTube() {
	var re = /youtu(?:\.be\/|be\.com\/(?:.*v=|embed\/|v\/))([\w-]+)/;
	var links = document.querySelectorAll('.content a');
	for (var i = 0; i < links.length; i++) {
		var m = re.exec(links[i].href);
		if (!m || links[i].parentNode.querySelector('iframe')) continue;
		var f = document.createElement('iframe');
		f.src = 'https://www.youtube.com/embed/' + m[1];
		f.width = '300';
		f.height = '250';
		f.setAttribute('frameborder', '0');
		f.setAttribute('allowfullscreen', 'true');
		links[i].parentNode.replaceChild(f, links[i]);
	}
}

// Makes gallery images fit the page width.
function adjustGalleries() {
	var imgs = document.querySelectorAll('.gallery img, [class*="gallery"] img');
	for (var i = 0; i < imgs.length; i++) {
		imgs[i].style.width = '100%';
		imgs[i].style.height = 'auto';
	}
}
